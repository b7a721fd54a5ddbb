#region Using directives

using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Xml;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Globalization;
using Infragistics.WebUI.Shared;
using Infragistics.WebUI.UltraWebToolbar;
using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.Util.Serialization;
using Infragistics.WebUI.Design;
#endregion
namespace Infragistics.WebUI.WebNavBar 
{
	/// <summary>
	/// Navigator bar control that iterates through the rows of an UltraWebGrid.
	/// </summary>
	/// <remarks>
	/// The NavigatorBar gives users a visual way to navigate through the UltraWebGrid's rows by row and by page,
	/// as well as a "drill down" option that goes into each child row recursively before going to the next sibling row.
	/// It also supports inserting and deleting rows, server side events and client side event handlers in JavaScript.
	/// </remarks>		
	[ToolboxData("<{0}:WebNavBar runat='server' " +
	"BorderWidth=' '>" +
	"<Navigation>" +
		"<End DepthFirst='True' Key='end' StepUnit='Last' TabIndex='0' Step='2147483647'></End>" +
		"<Start DepthFirst='True' Key='start' StepUnit='First' TabIndex='0' Step='-2147483648'></Start>" +
		"<Next DepthFirst='False' Key='next' StepUnit='Row' TabIndex='0' Step='1'></Next>" +
		"<Rewind DepthFirst='False' Key='rew' StepUnit='Page' TabIndex='0' Step='-1'></Rewind>" +
		"<FastForward DepthFirst='False' Key='ff' StepUnit='Page' TabIndex='0' Step='1'></FastForward>" +
		"<Prev DepthFirst='False' Key='prev' StepUnit='Row' TabIndex='0' Step='-1'></Prev>" + 
	"</Navigation>" + 
	"<Extension>" + 
		"<Submit Key='submit' TabIndex='0'></Submit>" + 
		"<Delete Key='del' TabIndex='0'></Delete>" + 
		"<Insert Key='add' TabIndex='0'></Insert>" + 
	"</Extension>" + 
	"</{0}:WebNavBar>")]
	[DesignerAttribute("Infragistics.WebUI.WebNavBar.Design.WebNavBarDesigner, Fensarix.WebUI.WebNavBar.v11.1.Design, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb")]
	[DefaultProperty("GridID")]
	[LicenseProvider(typeof(UltraLicenseProvider))]
	[IntellisenseTargetNamespace( "http://schemas.webcontrols.example/ASPNET/WebControls/WebNavBar" )]
	[ParseChildren( true )]
	[UltraLicense( "WebNavBar" )]
	public class WebNavBar : System.Web.UI.WebControls.WebControl, IUltraLicensedComponent, IToolbarContainer, IButtonFactoryPlugIn, IComponent, IDisposable, INamingContainer, ISupportPresetSerialization, IProvideDesignTimeHtml, IProvideAppStyling, IProvideStyleSheet, IGetClientSideEvents
	{	
		#region Events
		// Interception events on navigation

		/// <summary>
		/// This event is fired when the user clicks on "navigate to first record" button.
		/// </summary>
		[LocalizedDescription("LD_WebNavBar_E_BeforeMoveToStart")]
		public event BeforeNavigateEventHandler BeforeMoveToStart;

		/// <summary>
		/// This event is fired when the user clicks on "navigate to first record" button.
		/// </summary>
		[LocalizedDescription("LD_WebNavBar_E_AfterMoveToStart")]
		public event AfterNavigateEventHandler AfterMoveToStart;

		internal bool IsMoveToStartHandled( ) 
		{
			return null != this.AfterMoveToStart || null != this.BeforeMoveToStart;
		}

		/// <summary>
		/// Event is fired when the user clicks on "navigate to last" button.
		/// </summary>
		[LocalizedDescription("LD_WebNavBar_E_BeforeMoveToEnd")]
		public event BeforeNavigateEventHandler BeforeMoveToEnd;

		/// <summary>
		/// Event is fired when the user clicks on "navigate to last" button.
		/// </summary>
		[LocalizedDescription("LD_WebNavBar_E_AfterMoveToEnd")]
		public event AfterNavigateEventHandler AfterMoveToEnd;

		internal bool IsMoveToEndHandled( ) 
		{
			return null != this.AfterMoveToEnd || null != this.BeforeMoveToEnd;
		}

		/// <summary>
		/// Event is fired when user clicks on "navigate next" button.
		/// </summary>
		[LocalizedDescription("LD_WebNavBar_E_BeforeMoveNext")]
		public event BeforeNavigateEventHandler BeforeMoveNext;

		/// <summary>
		/// Event is fired when user clicks on "navigate to next" button.
		/// </summary>
		[LocalizedDescription("LD_WebNavBar_E_AfterMoveNext")]
		public event AfterNavigateEventHandler AfterMoveNext;

		internal bool IsMoveNextHandled( )
		{
			return null != this.AfterMoveNext || null != this.BeforeMoveNext;
		}

		/// <summary>
		/// Event is fired when user clicks on "navigate to previous" button.
		/// </summary>
		[LocalizedDescription("LD_WebNavBar_E_BeforeMovePrev")]
		public event BeforeNavigateEventHandler BeforeMovePrev;

		/// <summary>
		/// Event is fired when user clicks on "navigate to previous" button.
		/// </summary>
		[LocalizedDescription("LD_WebNavBar_E_AfterMovePrev")]
		public event AfterNavigateEventHandler AfterMovePrev;

		internal bool IsMovePrevHandled( )
		{
			return null != this.AfterMovePrev || null != this.BeforeMovePrev;
		}

		/// <summary>
		/// Event is fired when user clicks on "fast forward" button.
		/// </summary>
		[LocalizedDescription("LD_WebNavBar_E_BeforeMoveForward")]
		public event BeforeNavigateEventHandler BeforeMoveForward;

		/// <summary>
		/// Event is fired when user clicks on "fast forward" button.
		/// </summary>
		[LocalizedDescription("LD_WebNavBar_E_AfterMoveForward")]
		public event AfterNavigateEventHandler AfterMoveForward;

		internal bool IsMoveForwardHandled( )
		{
			return null != this.AfterMoveForward || null != this.BeforeMoveForward;
		}

		/// <summary>
		/// Event is fired when user clicks on "fast reverse" button.
		/// </summary>
		[LocalizedDescription("LD_WebNavBar_E_BeforeMoveBackward")]
		public event BeforeNavigateEventHandler BeforeMoveBackward;

		/// <summary>
		/// Event is fired when user clicks on "fast reverse" button.
		/// </summary>
		[LocalizedDescription("LD_WebNavBar_E_AfterMoveBackward")]
		public event AfterNavigateEventHandler AfterMoveBackward;

		internal bool IsMoveBackwardHandled( )
		{
			return null != this.AfterMoveBackward || null != this.BeforeMoveBackward;
		}

		// Interception events on operation
        
		/// <summary>
		/// Event is fired when user clicks on "insert" button.
		/// </summary>
		[LocalizedDescription("LD_WebNavBar_E_BeforeInsertRow")]
		public event BeforeInsertRowEventHandler BeforeInsertRow;

		/// <summary>
		/// Event is fired when user clicks on "insert" button.
		/// </summary>
		[LocalizedDescription("LD_WebNavBar_E_AfterInsertRow")]
		public event AfterInsertRowEventHandler AfterInsertRow;

		internal bool IsInsertRowHandled( )
		{
			return null != this.AfterInsertRow || null != this.BeforeInsertRow;
		}

		/// <summary>
		/// Event is fired when user clicks on "delete" button.
		/// </summary>
		[LocalizedDescription("LD_WebNavBar_E_BeforeDeleteRow")]
		public event BeforeDeleteRowEventHandler BeforeDeleteRow;

		/// <summary>
		/// Event is fired when user clicks on "delete" button.
		/// </summary>
		[LocalizedDescription("LD_WebNavBar_E_AfterDeleteRow")]
		public event AfterDeleteRowEventHandler AfterDeleteRow;

		internal bool IsDeleteRowHandled( )
		{
			return null != this.AfterDeleteRow || null != this.BeforeDeleteRow;
		}


		#endregion //Events

		#region Private Vars

		internal const string ImagePathDefault = null;		
		internal const string JS_FileNameDef = "ig_WebNavBar.js";
		internal const string JavaScriptFileNameCommonDef = null;
		internal const string JavaScriptFileNameDefault = null;
		internal const string JavascriptFileNameDefaultResource = "Infragistics.WebUI.WebNavBar.js.ig_WebNavBar.js";
		internal const string JavaScriptFileNameToolbar = null;
		private const string NavBarThemeEditor = "Infragistics.WebUI.WebNavBar.Design.ThemeUIEditor, Fensarix.WebUI.WebNavBar.v11.1.Design, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";

		Infragistics.WebUI.Shared.UltraLicense license;
		
		UltraWebToolbar.UltraWebToolbar mToolbar;

		/// <summary>
		/// Name of the specified java script file.
		/// </summary>
		string javaScriptFilename;

		/// <summary>
		/// Local setting of the grid id to which the navigator bar is associated.
		/// </summary>
		string gridID;

		/// <summary>
		/// Reference to the grid to which the navigator bar is associated.
		/// </summary>
		UltraWebGrid.UltraWebGrid mGrid;

		/// <summary>
		/// Determines the position of the navigator bar.
		/// </summary>
		NavBarPosition dockPosition;
		
		/// <summary>
		/// Collection of navigational buttons.
		/// </summary>
		NavButtonCollection mNavButtons;
		
		/// <summary>
		/// Collection of CRUD buttons.
		/// </summary>
		private ExtensionButtonCollection mExtButtons;

		/// <summary>
		/// Renderer plug in that handles rendering of the navigator bar inside of the grid.
		/// </summary>
		GridRenderPlugIn renderTarget;

		/// <summary>
		/// Design time flag.
		/// </summary>
		bool isDesignMode;

		/// <summary>
		/// Local state variable for a theme.
		/// </summary>
		NavBarTheme mTheme;

		/// <summary>
        /// Caching variable holding the client ID for the control.
        /// </summary>
        string clientID;
        
        bool isInitd;

		/// <summary>
		/// Local default for where insert button inserts rows. 
		/// Use InsertRowLocationDefault property to get/set this value.
		/// </summary>
		InsertRowLocation mInsertRowLoc;


		/// <summary>
		/// Local state variable for keeping track of client side event attributes
		/// </summary>
		internal ClientSideEvents clientSideEvents;

		/// <summary>
		/// Flags whether the child controls have been created.
		/// </summary>
		private bool childrenCreated;

		/// <summary>
		/// Property descriptor for GridID
		/// </summary>
		private PropertyDescriptor gridPropertyDescriptor;

		/// <summary>
		/// Property descriptor for Position
		/// </summary>
		private PropertyDescriptor positionPropertyDescriptor;

		/// <summary>
		/// Property descriptor for Width
		/// </summary>
		private PropertyDescriptor widthPropertyDescriptor;

		/// <summary>
		/// Instance of delegate for LocationChanged event of toolbar.
		/// </summary>
		UltraWebToolbar.UltraWebToolbar.LocationChangedEventHandler handleToolbarMovement;
		
		/// <summary>
		/// Design time service notifying about added and removed components.
		/// </summary>
		private System.ComponentModel.Design.IComponentChangeService 
			componentChangeService;

		/// <summary>
		/// List of the grids on the design surface that the navigator bar can dock to.
		/// </summary>
		private IList designTimeDockablesList;

		/// <summary>
		/// Used when rendering the toolbar to attach our custom filter that handles text
		/// writer for writing embedded image file resources.
		/// </summary>
		private TextWriter savedTextWriter;

		// So we can differentiate whether ImageDirectory is requested inside render.
		//
		private bool imageDirectoryRequestedInsideRender;

		private XmlDocument filterDoc;

		// Button image properties that must not be reset to their default values.
		//
		private ArrayList dontResetButtons;

		private int selectedRowIndex = -1;

		private readonly string newLine = System.Environment.NewLine;

		internal readonly string toolbarClickEvent = "igwnb_toolbarClick";
		internal readonly string toolbarMouseOverEvent = "igwnb_toolbarMouseOver";
		internal readonly string toolbarMouseOutEvent = "igwnb_toolbarMouseOut";
		#endregion // Private Vars
		#region Initialization

		internal bool IsInitialized
		{
			get { return isInitd; }
		}

		/// <summary>
		/// Default constructor
		/// </summary>
		public WebNavBar() 
		{
			// CHECK FOR VALID LICENSE
			// The code will throw an exception if the project does not have a valid license.
			this.license	= (UltraLicense)LicenseManager.Validate(typeof(WebNavBar), this);

			this.isDesignMode = IsDesignMode( );
			this.gridID = string.Empty;
			this.mInsertRowLoc = InsertRowLocation.After;
			this.clientID = null;
			this.isInitd = false;
			this.childrenCreated = false;

			// Set theme defaults
			this.mTheme = NavBarTheme.CorporateSilver;

			// Create client side event.
			this.clientSideEvents = new ClientSideEvents(this);

			// Set up property descriptors.
			this.gridPropertyDescriptor = TypeDescriptor.GetProperties(this)["GridID"];
			this.positionPropertyDescriptor = TypeDescriptor.GetProperties(this)["Position"];
			this.widthPropertyDescriptor = TypeDescriptor.GetProperties(this)["Width"];

			// Register for move event of toolbar.
			this.handleToolbarMovement = 
				new UltraWebToolbar.UltraWebToolbar.LocationChangedEventHandler(
				this.Relocate);

			this.renderTarget = 
				new GridRenderPlugIn(
				new RenderDelegate(this.ActualRender),this.dockPosition, this);

			// We need to capture the navigation events so we can invoke the handlers on the server.
			// 
			this.PreRender += new EventHandler( this.PreRenderNavBar );
		}

		/// <summary>
		/// ID constructor
		/// </summary>
		public WebNavBar( string id ) : this( )
		{
			this.ID = id;
		}
		#endregion //Initialization
		#region Public Properties


		#region NavBar Properties

		/// <summary>
		/// The about property for this control. Note: This should not be called by the user.
		/// </summary>
		[ParenthesizePropertyName(true),
		EditorAttribute("Infragistics.WebUI.Shared.AboutDialogEditor, Fensarix.WebUI.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)),
		LocalizedDescription("LD_WebNavBar_P_AboutGetReturn"),
		LocalizedCategory("LC_Design"),
		DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden),
		DesignOnly(true),
		EditorBrowsable( EditorBrowsableState.Never )]
		public object About
		{
			get
			{
				return null;
			}
		}

		UltraLicense IUltraLicensedComponent.License
		{
			get
			{
				return this.license;
			}
		}

		object Infragistics.WebUI.Design.IGetClientSideEvents.GetClientSideEvents()
		{
			return this.ClientSideEvents;
		}

		string Infragistics.WebUI.Design.IGetClientSideEvents.GetClientSideControlName()
		{
			return this.ID;
		}
        
        
        ISite IComponent.Site 
        {
            get
            {
                return this.Site;
            }
            set
            {
            	this.Site = value;
		        if (value != null && value.DesignMode)			
                {
			        this.componentChangeService = 
						value.GetService(
						typeof(System.ComponentModel.Design.IComponentChangeService)) as 
						System.ComponentModel.Design.IComponentChangeService;
			        if (this.componentChangeService != null)
			        {
				        this.componentChangeService.ComponentAdded +=
					        new System.ComponentModel.Design.ComponentEventHandler(
					        this.OnComponentAdded);
				        this.componentChangeService.ComponentRemoved +=
					        new System.ComponentModel.Design.ComponentEventHandler(
					        this.OnComponentRemoved);

				        // We need to keep track of all dockable grids.
				        this.designTimeDockablesList = new ArrayList();
			        }
		        }
            }
        }

		/// <summary>
		/// Accessor for Toolbar object.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)]
		private UltraWebToolbar.UltraWebToolbar Toolbar
		{
			get
			{
				// Most property wrappers go through this getter, so reading any of them creates
				// the toolbar.
				EnsureChildControls();
				return this.mToolbar;
			}
			set
			{
				// A null value is ignored and the current toolbar is kept.
				if (value != null)
				mToolbar = value;
			}
		}

		/// <summary>
		/// Specifies the UltraWebGrid that the NavBar will use to perform iteration operations.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[PersistenceMode(PersistenceMode.Attribute)]
		[LocalizedCategory("LC_Behavior")]
		[LocalizedDescription("LD_WebNavBar_P_GridID")]
		[Editor("Infragistics.WebUI.WebNavBar.Design.NavBarControlIDEditor, Fensarix.WebUI.WebNavBar.v11.1.Design, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[NotifyParentProperty( true )]
		public string GridID
		{
			get
			{
				// A value from ViewState overrides the field. The field is only the fallback
				// before any ViewState exists.
				object v = ViewState["GrID"];
				if (null != v)
				{
					gridID = (string)v;
				}
				return gridID;
			}
			set
			{
				// grid before change - needed for property changed event
				UltraWebGrid.UltraWebGrid gridAux = this.mGrid;

				// A null value is treated as empty, which detaches the grid.
				if ( null == value )
				{
					value = string.Empty;
				}

				// Make sure that the given control is valid when we set the value
				EnsureGridID( value, this.mGrid );

				System.ComponentModel.Design.IComponentChangeService changeService =
					this.Site != null ?
					this.Site.GetService(typeof(IComponentChangeService)) as System.ComponentModel.Design.IComponentChangeService :
					null;
				string oldName = string.Empty;
				string newName = string.Empty;
				
				if ( null != gridAux )
				{
					oldName = gridAux.ID;
					if ( null != changeService )
						changeService.OnComponentChanged( gridAux, null, null, null );
				}

				// We need to tell the designer about the change even if the value remains the same.
				// Because otherwise the designer won't regenerate the tags and whatever value was
				// overridden by the user in the dropdown will be lost.
				//
				if ( null != this.mGrid )
				{
					newName = this.mGrid.ID;
					if ( null != changeService )
						changeService.OnComponentChanged( this.mGrid, null, null, null );
				}

				if ( null != changeService)
					changeService.OnComponentChanged( this.mToolbar, null, null, null );
				
			}
		}

		/// <summary>
		/// The background color of the NavigatorBar.
		/// </summary>
		[NotifyParentProperty( true )]
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebNavBar_P_BackColor")]
		[DefaultValue( (string)null )]
		[PersistenceMode(PersistenceMode.Attribute)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override Color BackColor
		{
			get
			{
				return Toolbar.BackColor;
			}
			set
			{
				Toolbar.BackColor = value;
				
				// Send notification that a property value has changed.
				this.RefreshNavBar(this.mToolbar, false);
			}
		}

		/// <summary>
		/// Specifies the URI location for the file to use for the background of the NavBar.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[PersistenceMode(PersistenceMode.Attribute)]
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebNavBar_P_BackgroundImage")]
		[DefaultValue("")]
		[Editor("Infragistics.WebUI.Design.FilePathUIEditor, Fensarix.WebUI.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[FileEditorType( FileTypes.Gif | FileTypes.Jpg )]
		[NotifyParentProperty( true )]
		public string BackgroundImage
		{
			get
			{
				return Toolbar.BackgroundImage;
			}
			set
			{
				Toolbar.BackgroundImage = value;
			
				// Send notification that a property value has changed.
				this.RefreshNavBar(this.mToolbar, false);
			}
		}

		/// <summary>
		/// The border color of the NavigatorBar.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[LocalizedDescription("LD_WebNavBar_P_BorderColor")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[NotifyParentProperty( true )]
		[DefaultValue( (string)null )]
		public override Color BorderColor
		{
			get
			{
				return Toolbar.BorderColor;
			}
			set
			{
				Toolbar.BorderColor = value;
		
				// Send notification that a property value has changed.
				this.RefreshNavBar(this.mToolbar, false);
			}
		}

		/// <summary>
		/// The border style of the NavigatorBar.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebNavBar_P_BorderStyle")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[NotifyParentProperty( true )]
		[DefaultValue( BorderStyle.NotSet )]
		public override BorderStyle BorderStyle
		{
			get
			{
				return Toolbar.BorderStyle;
			}
			set
			{
				Toolbar.BorderStyle = value;
			
				// Send notification that a property value has changed.
				this.RefreshNavBar(this.mToolbar, false);
			}
		}

		/// <summary>
		/// The border width of the NavigatorBar.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebNavBar_P_BorderWidth")]
		[TypeConverter( typeof(UnitConverter) )]
		[PersistenceMode(PersistenceMode.Attribute)]
		[NotifyParentProperty( true )]
		[DefaultValue(typeof(Unit), "0px")]
		public override Unit BorderWidth
		{
			get
			{
				return Toolbar.BorderWidth;
			}
			set
			{
				Toolbar.BorderWidth = value;
			
				// Send notification that a property value has changed.
				this.RefreshNavBar(this.mToolbar, false);
			}
		}

		/// <summary>
		/// Unique client side identifier of this control.
		/// </summary>
		[LocalizedCategory("LC_Design")]
		[LocalizedDescription("LD_WebNavBar_P_ClientID")]
		public override string ClientID
		{
			get
			{
				if (this.clientID == null)
					this.clientID = UltraWebToolbar.UltraWebToolbar.GetClientID(this.UniqueID);
				return this.clientID;
			}
		}

		/// <summary>
		/// Exposes the collection of client side events supported by this control.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		PersistenceMode(PersistenceMode.InnerProperty),
		TypeConverter(typeof(ExpandableObjectConverter)),
		LocalizedCategory("LC_Behavior"),
		LocalizedDescription("LD_WebNavBar_P_ClientSideEvents"),
		NotifyParentProperty(true)
		]
		public ClientSideEvents ClientSideEvents
		{
			get {return this.clientSideEvents;}
			set {this.clientSideEvents = value;}
		}

		/// <summary>
		/// Allows you control the appearance of the navigator bar using CSS.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[LocalizedDescription("LD_WebNavBar_P_CssClass")]
		[PersistenceMode( PersistenceMode.Attribute )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		[DefaultValue( "" )]
		public override string CssClass
		{
			get
			{
				return Toolbar.CssClass;
			}
			set
			{
				Toolbar.CssClass = value;
			
				// Send notification that a property value has changed.
				this.RefreshNavBar(this.mToolbar, false);
			}
		}

		/// <summary>
		/// Flags whether a control is enabled in the UI.
		/// </summary>
		[LocalizedCategory("LC_Behavior")]
		[DefaultValue(true)]
		[LocalizedDescription("LD_WebNavBar_P_Enabled")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[PersistenceMode(PersistenceMode.Attribute)]
		[NotifyParentProperty( true )]
		public override bool Enabled
		{
			get
			{
				return Toolbar.Enabled;
			}
			set
			{
				Toolbar.Enabled = value;
			
				// Send notification that a property value has changed.
				this.RefreshNavBar(this.mToolbar, false);
			}
		}

		/// <summary>
		/// Access to collection of Extended buttons.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		TypeConverter(typeof(ExpandableObjectConverter)),
		LocalizedCategory("LC_Behavior"),
		NotifyParentProperty(true),
		LocalizedDescription("LD_WebNavBar_P_Extension")
		]
		public ExtensionButtonCollection Extension
		{
			get
			{
				return mExtButtons;
			}
			set
			{
				mExtButtons = value;
			}
		}

		/// <summary>
		/// Resets the extension buttons to their default values.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetExtension()
		{
			if ( null != mExtButtons )
			{
				mExtButtons.ResetInsert();
				mExtButtons.ResetDelete();
				mExtButtons.ResetSubmit();
			}
		}

		/// <summary>
		/// Font object referencing the control object.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override FontInfo Font
		{
			get
			{
				return Toolbar.Font;
			}
		}

		/// <summary>
		/// Foreground color of the control.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[LocalizedDescription("LD_WebNavBar_P_ForeColor")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[NotifyParentProperty( true )]
		[DefaultValue( (string)null )]
		public override Color ForeColor
		{
			get
			{
				return Toolbar.ForeColor;
			}
			set
			{
				Toolbar.ForeColor = value;
	
				// Send notification that a property value has changed.
				this.RefreshNavBar(this.mToolbar, false);
			}
		}

		/// <summary>
		/// Height of the control.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[LocalizedDescription("LD_WebNavBar_P_Height")]
		[PersistenceMode(PersistenceMode.Attribute)]
		[TypeConverter( typeof(UnitConverter) )]
		[NotifyParentProperty( true )]
		[DefaultValue(typeof(Unit), "1%")]
		public override Unit Height
		{
			get
			{
				return Toolbar.Height;
			}
			set
			{
				Toolbar.Height = value;
		
				// Send notification that a property value has changed.
				this.RefreshNavBar(this.mToolbar, false);
			}
		}


		/// <summary>
		/// Determines where a new row is going to be inserted into the grid when 
		/// the insert button is clicked. You can control that location using
		/// InsertRowLocation enumerator.
		/// </summary>
		[LocalizedCategory("LC_Behavior"),
		DefaultValue(InsertRowLocation.After),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		PersistenceMode(PersistenceMode.Attribute),
		LocalizedDescription("LD_WebNavBar_P_InsertRowLocationDefault")
		]
		public InsertRowLocation InsertRowLocationDefault
		{
			get
			{
				object v = ViewState["IRLD"];
				if (null != v)
				{
					mInsertRowLoc = (InsertRowLocation)v;
				}
				return mInsertRowLoc;
			}
			set
			{
				mInsertRowLoc = value;
				ViewState["IRLD"] = value;
			}
		}

		

		/// <summary>
		/// Access to collection of Navigational buttons.
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerProperty),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		TypeConverter(typeof(ExpandableObjectConverter)),
		LocalizedCategory("LC_Behavior"),
		LocalizedDescription("LD_WebNavBar_P_Navigation"),
		NotifyParentProperty(true)
		]
		public NavButtonCollection Navigation
		{
			get
			{
				return mNavButtons;
			}
			set
			{
				mNavButtons = value;
			}
		}

		/// <summary>
		/// Resets the navigation buttons to their default values.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ResetNavigation()
		{
			if ( null != mNavButtons )
			{
				mNavButtons.ResetStart();
				mNavButtons.ResetEnd();
				mNavButtons.ResetNext();
				mNavButtons.ResetPrev();
				mNavButtons.ResetRewind();
				mNavButtons.ResetFastForward();
			}
		}

		/// <summary>
		/// Allows you to specify a tab order when users tab through the page
		/// you may then decide the order for the controls.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		PersistenceMode(PersistenceMode.Attribute),
		LocalizedCategory("LC_Behavior"),
		DefaultValue(-1),
		LocalizedDescription("LD_WebNavBar_P_TabIndex")]
		public override short TabIndex
		{
			get
			{
				return Toolbar.TabIndex;
			}
			set
			{
				Toolbar.TabIndex = value;
				if ( value != -1 )
				{
					// Set tab index on all of the navigational buttons.
					if ( null != mNavButtons )
					{
						mNavButtons.SetTabIndex( value );
					}
		
					// Set tab index on all of the CRUD buttons.
					if ( null != mExtButtons )
					{
						mExtButtons.SetTabIndex( value );
					}
				}
			}
		}

		/// <summary>
		/// Determines the horizontal alignment of the text displayed in a button within the NavigatorBar.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		PersistenceMode(PersistenceMode.Attribute),
		LocalizedCategory("LC_Appearance"),
		LocalizedDescription("LD_WebNavBar_P_Align")	
		,DefaultValue(UltraWebToolbar.TextAlign.NotSet)
		,NotifyParentProperty(true)
		]
		public  UltraWebToolbar.TextAlign Align
		{
			get
			{
				return Toolbar.TextAlign;
			}
			set
			{
				Toolbar.TextAlign = value;
			
				// Send notification that a property value has changed.
				this.RefreshNavBar(this.mToolbar, false);
			}
		}

		/// <summary>
		/// Specifies the theme of the NavBar (color and images).
		/// </summary>
		[Editor(NavBarThemeEditor, typeof(UITypeEditor)),
		DefaultValue(NavBarTheme.CorporateSilver),
		NotifyParentProperty(true),
		LocalizedCategory("LC_Appearance"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		PersistenceMode(PersistenceMode.Attribute), 
		LocalizedDescription("LD_WebNavBar_P_Theme")]
		public NavBarTheme Theme
		{
			get
			{
				object v = ViewState[ "Thme" ];
				if ( null != v )
				{
					mTheme = (NavBarTheme)v;
				}
				return mTheme;
			}

			set
			{
				mTheme = value;
				ViewState[ "Thme" ] = value;
		
				// Send notification that a property value has changed.
				if (IsDesignMode())
					this.RefreshNavBar(this, false);
			}
		}

		internal NavBarTheme ThemeResolved
		{
			get
			{
				// When app styling is in effect the theme is custom.
                if (this.Toolbar.IsAppStyling)
                    return NavBarTheme.Custom;

				// In design mode make sure the theme gets resolved to the embedded one.
				if (IsDesignMode())
				{
					switch (Theme)
					{
						case NavBarTheme.CorporateGold:
							return NavBarTheme.CorporateGold_Embedded;

						case NavBarTheme.CorporateSilver:
							return NavBarTheme.CorporateSilver_Embedded;

						case NavBarTheme.XpBlue:
							return NavBarTheme.XpBlue_Embedded;

						case NavBarTheme.XpOlive:
							return NavBarTheme.XpOlive_Embedded;

						case NavBarTheme.XpSilver:
							return NavBarTheme.XpSilver_Embedded;

						default:
							return this.Theme;
					}
				}
				return this.Theme;
			}
		}

		#endregion //NavBar Properties

		#region Toolbar Properties

		/// <summary>
		/// Absolute or relative path to the default JScript (JavaScript)
		/// client file that is included in the transmitted Web page.
		/// The file is included using an HTML 
		/// <![CDATA[ <script></script> ]]> 
		/// element. The location and name of client file can be completely different than the 
		/// server side file provided it maintains API compatibility.
		/// </summary>
		[LocalizedCategory("LC_JavaScript"),
		LocalizedDescription("LD_WebNavBar_P_JavaScriptFN"),
		DefaultValue((string)null),
		Editor("Infragistics.WebUI.Design.FilePathUIEditor, Fensarix.WebUI.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)),
		FileEditorType( FileTypes.Js )
		]
		public string JavaScriptFileName
		{
			get
			{
				object v = ViewState["JsFn"];
				if (null != v)
				{
					javaScriptFilename = (string)v;
				}
				return javaScriptFilename;
			}
			set
			{
				javaScriptFilename = value;
				ViewState[ "JsFn" ] = value;
			}
		}

		/// <summary>
		/// Absolute or relative path to the JScript (JavaScript) client file that 
		/// has code that gets included in all UltraWebToolbar controls on 
		/// the page.
		/// The file is included using an HTML 
		/// <![CDATA[ <script></script> ]]> 
		/// element. The location and name of client file 
		/// can be completely different than the server side file provided it maintains API compatibility.
		/// </summary>
		[LocalizedCategory("LC_JavaScript"),
		LocalizedDescription("LD_WebNavBar_P_JavaScriptFNBar"),
		DefaultValue((string)null),
		Editor("Infragistics.WebUI.Design.FilePathUIEditor, Fensarix.WebUI.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)),
		FileEditorType( FileTypes.Js ),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		PersistenceMode(PersistenceMode.Attribute)
		]
		public string JavaScriptFileNameBar
		{
			get
			{
				return Toolbar.JavaScriptFileName;
			}
			set
			{
				Toolbar.JavaScriptFileName = value;
			}
		}

		/// <summary>
		/// Absolute or relative path to the JScript (JavaScript) client file that defines
		/// supporting script functions shared by the client side object models.
		/// The file is included using an HTML 
		/// <![CDATA[ <script></script> ]]> 
		/// element. The location and name of client file 
		/// can be completely different than the server side file provided it maintains API compatibility.
		/// </summary>
		[LocalizedCategory("LC_JavaScript"),
		LocalizedDescription("LD_WebNavBar_P_JavaScriptFNCommon"),
		DefaultValue((string)null),
		Editor("Infragistics.WebUI.Design.FilePathUIEditor, Fensarix.WebUI.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)),
		FileEditorType( FileTypes.Js ),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		PersistenceMode(PersistenceMode.Attribute)
		]
		public string JavaScriptFileNameCommon
		{
			get
			{
				return Toolbar.JavaScriptFileNameCommon;
			}
			set
			{
				Toolbar.JavaScriptFileNameCommon = value;
			}
		}

		/// <summary>
		/// Specifies the URL for the root directory where all the image files for the site are stored. You may
		/// need to change your ASPX code to be <![CDATA[ImageDirectory="<%# Request.ApplicationPath %>/ig_common/Images/"]]>
		/// to ensure that the directory is stored from the web applications root folder and not the current folder
		/// of the page.
		/// </summary>
		[LocalizedCategory("LC_Images"),
		LocalizedDescription("LD_WebNavBar_P_ImageDirectory"),
		PersistenceMode(PersistenceMode.Attribute),
		DefaultValue((string)null),
		Editor("Infragistics.WebUI.Design.FilePathUIEditor, Fensarix.WebUI.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor)),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		UrlProperty
		]
		public string ImageDirectory
		{
			get
			{
				// When using app styling, requesting the ImageDirectory inside render would load
				// app styles that may not be needed, so return an empty string in that case.
				//
				if ( Toolbar.IsAppStyling && imageDirectoryRequestedInsideRender )
					return string.Empty;

				return Toolbar.ImageDirectory;
			}

			set
			{
				Toolbar.ImageDirectory = value;
			
				// Send notification that a property value has changed.
				this.RefreshNavBar(this.mToolbar, false);
			}
		}

		/// <summary>
		/// Text displayed in a tooltip for the control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
		Browsable(false)]
		public override string ToolTip
		{
			get
			{
				return Toolbar.ToolTip;
			}
			set
			{
				Toolbar.ToolTip = value;
			}
		}

		/// <summary>
		/// Width of the control.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		PersistenceMode(PersistenceMode.Attribute),
		TypeConverter(typeof(UnitConverter)),
		DefaultValue(typeof(Unit),"1%")
		,LocalizedCategory("LC_Appearance")
		,LocalizedDescription("LD_WebNavBar_P_Width")
		,NotifyParentProperty(true)
		]
		public override Unit Width
		{
			get
			{
				return Toolbar.Width;
			}
			set
			{
				Toolbar.Width = value;
			
				// Send notification that a property value has changed.
				this.RefreshNavBar(this.mToolbar, false);
			}
		}

		/// <summary>
		/// Specifies whether the toolbar can be dragged by the user by its handles to a different
		/// area on the page. Note that this property has no effect when Position is set to <see cref="NavBarPosition.DockedBottom" /> or <see cref="NavBarPosition.DockedTop" />.
		/// </summary>
		[LocalizedCategory("LC_Behavior"),
		DefaultValue(false),
		LocalizedDescription("LD_WebNavBar_P_Movable"),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		PersistenceMode(PersistenceMode.Attribute),
		NotifyParentProperty( true )]
		public bool Movable
		{
			get
			{
				return this.Toolbar.Movable;
			}
			set
			{
				this.Toolbar.Movable = value;
				// Send notification that a property value has changed.
				this.RefreshNavBar(this.mToolbar, false);
			}
		}

		/// <summary>
		/// Indicates where the toolbar should be positioned in relation to a grid. 
		/// </summary>
		[PersistenceMode(PersistenceMode.Attribute),
		DefaultValue(NavBarPosition.Floating),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		LocalizedCategory("LC_Appearance"),
		LocalizedDescription("LD_WebNavBar_P_Position")
		,NotifyParentProperty(true)
		]
		public NavBarPosition Position
		{
			get
			{
				object v = ViewState["docP"];
				if (null != v)
				{
					dockPosition = (NavBarPosition)v;
				}
				return this.dockPosition;
			}
			set
			{
				NavBarPosition oldValue = this.dockPosition;

				Unit oldValueWidth = Unit.Percentage(1);
				Unit newValueWidth = oldValueWidth;
				try
				{
					this.dockPosition = value;
					ViewState["docP"] = this.dockPosition;
				
					// If we aren't floating then we're docking
					if (this.dockPosition != NavBarPosition.Floating)
					{
						if (this.mGrid != null)
						{
							if (this.Toolbar.Movable == true)
							{
								// The flag records that the bar was movable, so floating can make
								// it movable again. Docked bars cannot move.
								ViewState["FloatOld"] = true;
								this.Toolbar.Movable= false;
							}
                        
							// Save the width, if any.
							if( this.Toolbar.Width.IsEmpty )
							{
								ViewState["WidthOld"] = null;
								oldValueWidth = Unit.Empty;
							}
							else
							{
								ViewState["WidthOld"] = (oldValueWidth = this.mToolbar.Width );
							}
                        
							// Re-size the toolbar to fit.
							this.mToolbar.Width = Unit.Empty;
                        
							// For docking the toolbar.
							this.renderTarget.Register( this.mGrid );


						}
						if (this.IsDesignMode())
						{
							this.RefreshNavBar(this,true);
						}
					
					}
					else
					{
						// Re-size the toolbar to what it was before.
						Unit width = (oldValueWidth = this.Toolbar.Width );
						// On return to floating, a non-empty current width is replaced by the
						// width saved before docking, or by 1% if none was saved.
						if (!width.IsEmpty)
						{
							object objOldValueWidth = ViewState["WidthOld"];
							if ( null != objOldValueWidth )
							{
								width = (Unit)objOldValueWidth;							
							}
							else
							{
								width = Unit.Percentage(1);
							}
						}
						else
						{
							width = Unit.Percentage(1);
						}						
						this.mToolbar.Width = newValueWidth = width;

						object objMovable = ViewState["FloatOld"];
						// The mere presence of the key means the bar was movable. Its value is
						// never read.
						this.Toolbar.Movable = ( objMovable == null ? false : true );
					
						// Now restore the toolbar to the grid as a floating toolbar
						if (this.mGrid != null)
						{
							this.renderTarget.Unregister( this.mGrid );
						}
					}
				}
				catch (InvalidCastException)
				{
					// A position that cannot be read falls back to floating.
					this.dockPosition = NavBarPosition.Floating;
				}

				// The render plug-in must see the final position, including the fallback.
				this.renderTarget.Position = this.dockPosition;

				IComponentChangeService changeService =
					this.Site != null ?
					this.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService :
					null;
				if (changeService != null)
				{
					changeService.OnComponentChanged( 
						this.mToolbar, this.positionPropertyDescriptor, oldValue, this.dockPosition);

					changeService.OnComponentChanged( 
						this.mToolbar, this.widthPropertyDescriptor, oldValueWidth, newValueWidth);					

					// We need to refresh the grid as well.
					if (this.mGrid != null)
					{
						changeService.OnComponentChanged( this.mGrid, null, null, null);
					}
					else if (this.gridID != null && 0 < this.gridID.Length )
					{
						// The grid instance may not exist yet.
						EnsureGridID( this.gridID, this.mGrid );

						if ( null != this.mGrid )
						{
							changeService.OnComponentChanged( this.mGrid, null, null, null);
						}
					}
					
				}
			}
		}
		#endregion //Toolbar Properties


		/// <summary>
		/// Specifies where a targeted window or frame should be displayed when the user
		/// clicks a button in a Navigatorbar.
		/// </summary>
		[LocalizedCategory("LC_Behavior"),
		DefaultValue(BrowserTarget.NotSet)
		,DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
		PersistenceMode(PersistenceMode.Attribute)
		,LocalizedDescription("LD_WebNavBar_P_BrowserTarget")
		]
		public BrowserTarget BrowserTarget
		{
			get
			{
				return Toolbar.BrowserTarget;
			}
			set
			{
				Toolbar.BrowserTarget = value;
			}
		}
		#endregion //Public Properties

		#region Private Methods / Functions
		/// <summary>
		/// Initializes the toolbar and its buttons.
		/// </summary>
		/// <param name="args"></param>
		protected override void OnInit(EventArgs args)
		{
			base.OnInit(args);

			if (this.IsDesignMode() && !this.childrenCreated)
			{
				this.CreateChildControls();
			}
			else
			{
				this.EnsureChildControls();
			}

			// Instantiate navigational buttons if needed.
			if ( null == mNavButtons )
			{
				mNavButtons = new NavButtonCollection(this);
			}
			else
			{
				// Only need to set context, all other values retained in control as a 
				// member variable.
				mNavButtons.Parent = this;
			}
			// Initialize the toolbar buttons.
			mNavButtons.Init( this.mToolbar, this.ThemeResolved );

			// Missing buttons throw here, and the handlers registered before the missing button
			// stay attached.
			try
			{
				// Register handler to handle clicks on start button.
				mNavButtons.Start.Click +=
					new UltraWebToolbar.UltraWebToolbar.ButtonClickedEventHandler(
					this.HandleMoveToStart);

				// Register handler to handle clicks on rew button.
				mNavButtons.Rewind.Click +=
					new UltraWebToolbar.UltraWebToolbar.ButtonClickedEventHandler(
					this.HandleReverse);

				// Register handler to handle clicks on prev button.
				mNavButtons.Prev.Click +=
					new UltraWebToolbar.UltraWebToolbar.ButtonClickedEventHandler(
					this.HandleMovePrev);

				// Register handler to handle clicks on next button.
				mNavButtons.Next.Click +=
					new UltraWebToolbar.UltraWebToolbar.ButtonClickedEventHandler(
					this.HandleMoveNext);

				// Register handler to handle clicks on ff button.
				mNavButtons.FastForward.Click +=
					new UltraWebToolbar.UltraWebToolbar.ButtonClickedEventHandler(
					this.HandleFastForward);

				// Register handler to handle clicks on end button.
				mNavButtons.End.Click +=
					new UltraWebToolbar.UltraWebToolbar.ButtonClickedEventHandler(
					this.HandleMoveToEnd);
			}
			catch (NullReferenceException)
			{
				// This occurs if not all the buttons in the navbar exist.
			}

			// Instantiate extension buttons if needed.
			if ( null == mExtButtons )
			{
				mExtButtons = new ExtensionButtonCollection(this);
			}
			else
			{
				// Only need to set context, all other values retained in control as a 
				// member variable.
				mExtButtons.Parent = this;
			}
			// Initialize the toolbar buttons.
			mExtButtons.Init( mToolbar, this.ThemeResolved );

			// Add delegates for the ButtonClicked.
			mToolbar.ButtonClicked +=
				new UltraWebToolbar.UltraWebToolbar.ButtonClickedEventHandler(
				this.HandleInsert);
			mToolbar.ButtonClicked +=
				new UltraWebToolbar.UltraWebToolbar.ButtonClickedEventHandler(
				this.HandleDelete);
			
			// GetDesignTimeHtml reads this flag to decide whether to call OnInit.
			this.isInitd = true;
		}

		/// <summary>
		/// Restores the button state on load.
		/// </summary>
		/// <param name="args"></param>
		protected override void OnLoad(EventArgs args)
		{
			// SaveStateComplete request will only get raised for pages. Will not get raised
			// for user controls or any naming containers.
			// 
			if ( null != this.Page )
				this.Page.SaveStateComplete += new EventHandler( this.PreRenderNavBar2 );
            
			base.OnLoad(args);

			// Restore the event wire-up
			mNavButtons.OnLoad();
			mExtButtons.OnLoad();
		}

		/// <summary>
		/// Private function that returns true if the given component is dockable.
		/// </summary>
		/// <param name="componentOnForm"></param>
		/// <returns></returns>
		private bool IsComponentDockable(System.ComponentModel.IComponent componentOnForm)
		{
			bool componentDockable = false;
			if( componentOnForm != null && 
				componentOnForm.GetType() == typeof(Infragistics.WebUI.UltraWebGrid.UltraWebGrid) )
			{
				componentDockable = true;
			}
			return componentDockable;
		}
        
        
		/// <summary>
		/// Private function that handles component added at design time.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="addEventArgs"></param>
		private void OnComponentAdded(object sender, 
			System.ComponentModel.Design.ComponentEventArgs addEventArgs)
		{
			System.ComponentModel.IComponent componentOnForm = addEventArgs.Component;
			if(this.IsComponentDockable(componentOnForm))
			{
				int componentIndex = 
					this.designTimeDockablesList.IndexOf(componentOnForm);

				if(componentIndex < 0)
				{
					this.designTimeDockablesList.Add(componentOnForm);

				}

				ISite componentSite = componentOnForm.Site;

				if(componentSite != null )
				{
					string tableId = this.gridID;

					if ( string.Compare(tableId, componentSite.Name, true) == 0)
					{
						// Setting the value to empty and then back makes the setter run again
						// against the grid that was just added.
						this.GridID = "";
						this.GridID = tableId;
					}
				}
			}
		}

		/// <summary>
		/// Private function that handles component removed at design time.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="removalEventArgs"></param>
		private void OnComponentRemoved(object sender, 
			System.ComponentModel.Design.ComponentEventArgs removalEventArgs)
		{
			System.ComponentModel.IComponent componentOnForm = 
				removalEventArgs.Component;					

			if(this.IsComponentDockable(componentOnForm))
			{
				int componentIndex = 
					this.designTimeDockablesList.IndexOf(componentOnForm);
				if(componentIndex >= 0)
					this.designTimeDockablesList.RemoveAt(componentIndex);						
			}
		}

		/// <summary>
		/// Handler for the Toolbar's LocationChanged event.
		/// </summary>
		/// <param name="sender">Instance of calling object.</param>
		/// <param name="lcea">Instance of argument type.</param>
		private void Relocate(object sender,LocationChangedEvent lcea)
		{
			// The toolbar's new location is kept on this control's style so that PreRender can
			// copy it back as LEFT and TOP.
			this.Attributes.CssStyle["LEFT"] = lcea.Location.X.ToString();			
			this.Attributes.CssStyle["TOP"] = lcea.Location.Y.ToString();
		}

		/// <summary>
		/// Private function that returns the grid control reference based on the given controlId.
		/// </summary>
		/// <param name="controlID"></param>
		/// <returns></returns>
		private System.Web.UI.Control FindGrid(string controlID)
		{
			System.Web.UI.Control findControl = this.Page;

			// The controlID is in fully qualified format, so look up each naming container in turn.
			//
			string componentName = controlID;
			
			// A qualified ID such as "ctl00$Grid1" is resolved one naming container at a time,
			// starting from the page.
			string[] componentNames = componentName.Split( '$' );
			int i, len;
			for ( i = 0, len = componentNames.Length; i < len && findControl != null; ++i )
			{
				findControl = findControl.FindControl(componentNames[i]);
			}
			
			// Try to find the grid in the list of dockable grids
			//
			if ( null != this.designTimeDockablesList && null == findControl )
			{
				foreach ( object o in this.designTimeDockablesList )
				{
					if ( o is UltraWebGrid.UltraWebGrid
						&& ((UltraWebGrid.UltraWebGrid)o).UniqueID.CompareTo( controlID ) ==  0 )
					{
						findControl = (UltraWebGrid.UltraWebGrid)o;
						break;
					}
				}
			}
			// Never return the containing page.
			//
			if ( this.Page == findControl ) return null;

			return findControl;
		}

		/// <summary>
		/// Private function that associates the grid object with the given control id.
		/// </summary>
		/// <param name="controlID"></param>
		private void EnsureGridID(string controlID, UltraWebGrid.UltraWebGrid gridObj)
		{
			// Without a page, the ID is only remembered. It is resolved again later, from
			// ViewStateLoaded or PreRenderNavBar.
			if ( null == this.Page )
			{
				this.gridID = controlID;
				this.mGrid = null;
				return;
			}
			// Cache the current one.
			UltraWebGrid.UltraWebGrid gridBefore = this.mGrid;

			try
			{
				System.Web.UI.Control gridObject = FindGrid(controlID);	
				gridObj = (UltraWebGrid.UltraWebGrid)gridObject;	
				this.gridID = gridObj.UniqueID;

				switch (gridObj.Browser)
				{
					case Infragistics.WebUI.UltraWebGrid.BrowserLevel.Downlevel:
						this.BrowserTarget = BrowserTarget.NotSet;
						break;
					case Infragistics.WebUI.UltraWebGrid.BrowserLevel.Unknown:
						this.BrowserTarget = BrowserTarget.Unknown;
						break;
					case Infragistics.WebUI.UltraWebGrid.BrowserLevel.UpLevel_H3_2:
						this.BrowserTarget = BrowserTarget.Uplevel;
						break;
				}
			}
			catch ( InvalidCastException )
			{
			}
			catch (NullReferenceException)
			{
				// A grid that cannot be found clears the ID, which later drops the old grid
				// registration.
				gridObj = null;
				this.gridID = string.Empty;
			}

			if (gridObj != gridBefore)
			{
				Unit beforeWidth = this.Toolbar.Width;
				if (gridBefore != null)
				{
					// The old grid must be unregistered first so that it no longer renders the
					// bar.
					this.renderTarget.Unregister( gridBefore );
					beforeWidth = Unit.Percentage(1);
				}
				this.renderTarget.Position = this.Position;
				
				// Docking to a new grid saves the current width and movability in ViewState. The
				// Position setter restores them when the bar goes back to floating.
				if (gridObj != null)
				{
					if(this.Position != NavBarPosition.Floating)
					{
						// Save the width, if any.
						if( this.Toolbar.Width.IsEmpty )
						{
							ViewState["WidthOld"] = null;
						}
						else
						{
							ViewState["WidthOld"] = this.mToolbar.Width;
						}

						// Re-size the toolbar to fit.
						beforeWidth = Unit.Empty;

						if (mToolbar.Movable == true)
						{
							ViewState["FloatOld"] = true;
						}
						this.mToolbar.Movable = false;
					}

					this.renderTarget.Register( gridObj );

					// And it will force us to reregister.
					this.RefreshNavBar(this, true);
				}
				this.mGrid = gridObj;
				this.gridID = null != gridObj ? gridObj.UniqueID : string.Empty;
				// Width is restored after the swap. It is empty while docked and 1% after leaving
				// a grid.
				this.mToolbar.Width = beforeWidth;			
			}

			// Save the GridID in view state.
			//
			this.ViewState[ "GrID" ] =  this.gridID;
		}

		/// <summary>
		/// Helper function that returns true if the containing control is rendered in the design time.
		/// </summary>
		/// <returns></returns>
		private bool IsDesignMode()
		{
			return ( 
				null != this.Site &&
				this.Site.DesignMode );
		}

		private void RefreshNavBar( object component, bool select )
		{
			if (
				null != this.Site && 
				this.Site.DesignMode)
			{
				// Cause the designer to regenerate the tags at design time.
				new ComponentChangedEventArgs(component, null, null, null);

				// Get changed event service.
				System.ComponentModel.Design.IComponentChangeService changeService =
					this.Site.GetService(typeof(System.ComponentModel.Design.IComponentChangeService)) as 
					System.ComponentModel.Design.IComponentChangeService;

				if (changeService != null)
				{
					changeService.OnComponentChanged(component, null, null, null);
				}
				// A docked bar is drawn by the grid, so the grid is refreshed as well. The
				// recursion stops because the grid is passed as the component.
				if (component != this.mGrid && this.mGrid != null && this.dockPosition != NavBarPosition.Floating)
				{
					this.RefreshNavBar(this.mGrid, false);
				}
				// Force selection so we can see changes.
				if (select)
				{
					System.ComponentModel.Design.ISelectionService selSvc =
						(System.ComponentModel.Design.ISelectionService)this.Site.GetService(typeof(System.ComponentModel.Design.ISelectionService));					
					if (selSvc != null)
						selSvc.SetSelectedComponents(new System.ComponentModel.IComponent[] {this});
				}
			}
		}

		private void RefreshNavBar( object component )
		{
			this.RefreshNavBar( component, true );
		}

		private System.ComponentModel.Design.IDesigner GetDesigner(System.ComponentModel.IComponent component)
		{
			if (component != null && this.Site != null)
			{
				System.ComponentModel.Design.IDesignerHost design = this.Site.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost;
				if (design != null)
				{
					return design.GetDesigner( component );
				}
			}
			return null;
		}

		internal StateBag GetVS()
		{
			return ViewState;
		}

		/// <summary>
		/// This method supports the rows navigation in the grid
		/// </summary>
		/// <param name="gridObj">grid to navigate</param>
		/// <param name="rowOfs">direction of the movement and amount of the movement.</param>
		private void NavigateByRow(UltraWebGrid.UltraWebGrid gridObj, int rowOfs)
		{
		}

		/// <summary>
		/// This is a function for navigating by grid page.
		/// </summary>
		/// <param name="gridObj"></param>
		/// <param name="pageOfs"></param>
		private void NavigateByPage(UltraWebGrid.UltraWebGrid gridObj, int pageOfs)
		{
		}
		
		// Moves the active row of the grid according to the given navigation step.
		//
		private void ExecuteNavStep(UltraWebGrid.UltraWebGrid gridObj, NavStep stepInfo)
		{
			UltraWebGrid.RowsCollection rows = gridObj.Rows;
			// With no rows there is nothing to activate, so no page change is attempted either.
			if ( rows == null || rows.Count == 0 )
				return;


			bool allowPaging = gridObj.DisplayLayout.Pager.AllowPaging;

			int rowCount = rows.Count;
			int iNewPage = -1;
			int currentLevel = 0;
			UltraWebGrid.UltraGridRow newActiveRow = null;

			UltraWebGrid.Pager pager = gridObj.DisplayLayout.Pager;
			int pageCount = pager.PageCount;
			// Without paging the whole band counts as one page, so the page arithmetic below never
			// yields a page change. It also keeps rowsPerPage from being zero as long as there are
			// rows.
			int rowsPerPage = allowPaging ? pager.PageSize : rowCount;
			// Custom paging counts only when paging itself is on. In that mode the grid holds one
			// page of rows at a time, so a page change goes through OnPageIndexChanged and the
			// pager's count and size are read again afterwards.
			bool allowCustomPaging = pager.AllowCustomPaging && allowPaging;

			UltraWebGrid.UltraGridRow activeRow = gridObj.DisplayLayout.ActiveRow;
			// proceedWithDepthFirst is true for every step except a BandedRelativeStep. Despite
			// the name, a true value takes the sibling/index arithmetic branches. A false value
			// takes the branches that walk GetNextRowDepthFirst or GetPreviousRowDepthFirst.
			bool proceedWithDepthFirst = !( stepInfo is BandedRelativeStep );

			UltraWebGrid.UltraGridRow row;

			switch (stepInfo.Unit)
			{
				case NavUnit.First: // move to the first
					if (allowPaging)
					{
						// Paging only changes for a top-level row, a missing active row, or a
						// non-banded step. A child row stays on its parent's page.
						if (proceedWithDepthFirst == false || activeRow == null || 0 == activeRow.Level)
						{
							if (allowCustomPaging)
							{
								gridObj.OnPageIndexChanged(1, pager.CurrentPageIndex);
								pageCount = pager.PageCount;
								rowsPerPage = pager.PageSize;
							}
							iNewPage = 1;
						}
					}

					// Row index 0 is used within the active row's own level. At level 0 it is the
					// first row of the collection.
					selectedRowIndex = 0;

					if (proceedWithDepthFirst && activeRow != null)
						currentLevel = activeRow.Level;
					else
						currentLevel = 0;

					break;
				case NavUnit.Last: // move to the last
					if (allowPaging)
					{
						if (proceedWithDepthFirst == false || activeRow == null || 0 == activeRow.Level)
						{
							if (allowCustomPaging)
							{
								gridObj.OnPageIndexChanged(pageCount, pager.CurrentPageIndex);
								pageCount = pager.PageCount;
								rowsPerPage = pager.PageSize;
							}
							// Math.Max keeps the target page at 1 or above even when the pager
							// reports zero pages.
							iNewPage = Math.Max(1, pageCount);
						}
					}

					if (proceedWithDepthFirst && activeRow != null)
					{
						currentLevel = activeRow.Level;
						// A child row jumps to the last of its siblings rather than to the last
						// top-level row.
						if (currentLevel > 0)
							rowCount = activeRow.ParentCollection.Count;
						else
							rowCount = gridObj.Rows.Count;
					}
					else
					{
						currentLevel = 0;
						rowCount = gridObj.Rows.Count;
					}

					selectedRowIndex = rowCount - 1;

					break;
				case NavUnit.Row: // move by row(s)
				{
					// If there is no active row assume index of -1.
					int rowIndex = activeRow != null ? activeRow.Index : -1;

					switch (stepInfo.Direction)
					{
						case NavDirection.Forward:
							// handle movement among siblings.
							if (proceedWithDepthFirst)
							{
								currentLevel = activeRow != null ? activeRow.Level : 0;
								if ( currentLevel > 0 )
									rowCount = activeRow.ParentCollection.Count;

								int fromIndex = rowIndex;
								// StepResolved is cast to int. The Start and End buttons use
								// extreme steps, but they are NavUnit.First and Last, so they do
								// not reach this branch.
								int toIndex = rowIndex + (int)stepInfo.StepResolved;
								int offset = toIndex - fromIndex;
								int fullPages = offset / rowsPerPage;
								int indexInPage = fromIndex % rowsPerPage;
								int remainder = offset % rowsPerPage;
								// pageDelta counts how many page boundaries the move crosses.
								// Example with rowsPerPage 10, fromIndex 7 and step 5: toIndex is
								// 12, offset 5, fullPages 0, indexInPage 7, remainder 5, and (7 +
								// 5) / 10 + 0 gives 1.
								int pageDelta = (indexInPage + remainder) / rowsPerPage + fullPages;

								selectedRowIndex = toIndex;

								if (pageDelta > 0)
								{
									// Sort out the new page
									iNewPage =
										pager.CurrentPageIndex + pageDelta;
									// The page number is clamped to the last page. The row index
									// is clamped separately below.
									iNewPage = Math.Min(pageCount, iNewPage);
									if (allowCustomPaging)
									{
										//Make the new row index page based
										selectedRowIndex %= rowsPerPage;
										gridObj.OnPageIndexChanged(iNewPage, pager.CurrentPageIndex);
										pageCount = pager.PageCount;
										rowsPerPage = pager.PageSize;
									}
								}

								// This keeps the index inside the row collection that is loaded
								// now.
								selectedRowIndex = Math.Min((currentLevel > 0 ? rowCount : gridObj.Rows.Count) - 1, selectedRowIndex);
							}
							else  // Depth first movement.
							{
								// The jump count is capped at 100000 so that very large steps
								// cannot walk the tree indefinitely.
								int jumpCount = (int)Math.Min(Math.Abs(stepInfo.StepResolved), 1e5);
								if ( null != activeRow )
								{
									row = activeRow;
								}
								else
								{
									row = gridObj.Rows[0];
									// Starting from the first row uses up one jump, because that
									// row itself is the first position reached.
									--jumpCount;
								}
								try
								{
									// Get the next row in the collection.
									UltraWebGrid.UltraGridRow indexRow = row.ParentCollection.GetNextRowDepthFirst(row); 
							
									// Check for jump over page boundary. If the row being-activated is
									// on another page, then redraw the grid and get the row.
									if( allowCustomPaging 
										&& null == indexRow
										&& pager.CurrentPageIndex < pageCount )
									{
										iNewPage = pager.CurrentPageIndex + 1;

										gridObj.OnPageIndexChanged(iNewPage, iNewPage-1);
										pageCount = pager.PageCount;
										rowsPerPage = pager.PageSize;

										indexRow = gridObj.Rows[0];
										row = indexRow;
										gridObj.DisplayLayout.ActiveRow = indexRow;

										--jumpCount;
									}

									// The next row is the last one.
									if ( null != indexRow && ( null == indexRow.ParentCollection.GetNextRowDepthFirst( indexRow ) ) )
									{
										row = indexRow;
										indexRow = null;
										--jumpCount;
									}
							
									while ( jumpCount > 0 && ( null != indexRow ) )
									{
										// Get the next row in the collection.
										row = indexRow;
										indexRow = row.ParentCollection.GetNextRowDepthFirst(row);
									
										// Check for jump over page boundary. If the row being-activated is
										// on another page, then redraw the grid and get the row.
										if( allowCustomPaging 
											&& null == indexRow
											&& pager.CurrentPageIndex < pageCount
										)
										{
											iNewPage = pager.CurrentPageIndex + 1;

											gridObj.OnPageIndexChanged(iNewPage, iNewPage-1);
											pageCount = pager.PageCount;
											rowsPerPage = pager.PageSize;

											indexRow = gridObj.Rows[0];
											row = indexRow;
											gridObj.DisplayLayout.ActiveRow = indexRow;
										}
										--jumpCount;
									}

									// set the last row.
									selectedRowIndex = row.Index;
									newActiveRow = row;

									// Make sure the pager shows the page of the new top level row.
									// 
									if ( allowPaging 
										&& !allowCustomPaging
										&& pager.CurrentPageIndex < pageCount
										&& null != row.Band && 0 == row.Band.Index )
									{
										// This turns an absolute top-level index into a 1-based
										// page. With index 24 and 10 rows per page, 25 / 10 is 2,
										// the remainder is not zero, and the page is 3.
										int newPageIndex = (selectedRowIndex + 1)/rowsPerPage;
										iNewPage = newPageIndex + ((selectedRowIndex + 1) % rowsPerPage != 0 ? 1 : 0);
									}
								}
								catch(NullReferenceException )
								{
								}
							}
							break;
						case NavDirection.Back:
							if (proceedWithDepthFirst)
							{
								currentLevel = activeRow != null ? activeRow.Level : 0;

								// If we are not on the first level, then use the count of the sibling rows.
								//
								if ( currentLevel > 0 )
									rowCount = activeRow.ParentCollection.Count;

								int fromIndex = rowIndex;
								// The step count is subtracted, so StepResolved is taken as a
								// positive magnitude here.
								int toIndex = rowIndex - (int)stepInfo.StepResolved;
								int offset = toIndex - fromIndex;
								int fullPages = offset / rowsPerPage;
								int remainder = offset % rowsPerPage;
								int indexInPage = fromIndex % rowsPerPage - rowsPerPage;
								// pageDelta is negative when the move crosses back over a page
								// start. Example with rowsPerPage 10, fromIndex 3 and step 5:
								// toIndex is -2, offset -5, remainder -5, indexInPage -7, and (-5
								// - 7 + 1) / 10 truncates to -1.
								int pageDelta = (remainder + indexInPage + 1) / rowsPerPage + fullPages;

								selectedRowIndex = toIndex;

								if (pageDelta < 0)
								{
									// Sort out the new page
									iNewPage =
										pager.CurrentPageIndex + pageDelta;
									// The page is clamped so it never goes below the first page.
									iNewPage = Math.Max(1, iNewPage);
									if (allowCustomPaging)
									{
										if (selectedRowIndex >= 0)
											selectedRowIndex = rowsPerPage - 1 - selectedRowIndex % rowsPerPage; 
										else
											selectedRowIndex = (rowsPerPage + selectedRowIndex) % rowsPerPage;
										gridObj.OnPageIndexChanged(iNewPage, pager.CurrentPageIndex);
										pageCount = pager.PageCount;
										rowsPerPage = pager.PageSize;
									}
								}

								// Without custom paging a negative index is clamped to the first
								// row.
								selectedRowIndex = Math.Max(0, selectedRowIndex);
							}
							// proceed with Dfs
							else
							{
								// Do a depth-first traversal backwards, until we get to the requested row.
								int jumpCount = (int)Math.Min(Math.Abs(stepInfo.StepResolved), 1e5);
								if ( null != activeRow )
								{
									row = activeRow;
								}
								else if ( null != gridObj.DisplayLayout.ActiveCell )
								{
									activeRow = gridObj.DisplayLayout.ActiveCell.Row;
									row = activeRow;
								}
								else
								{
									// With client-side paging and no active row, the walk starts
									// at the first row of the current page rather than the first
									// row of the grid.
									if ( allowPaging  && !allowCustomPaging && gridObj.Rows.Count > rowsPerPage && pager.CurrentPageIndex > 1)
									{
										row = gridObj.Rows[(pager.CurrentPageIndex-1) * rowsPerPage] ;
									}
									else
									{
										row = gridObj.Rows[0];
									}
									--jumpCount;
								}

								try
								{
									// Get the previous row in the collection.
									UltraWebGrid.UltraGridRow indexRow = row.ParentCollection.GetPreviousRowDepthFirst(row); 
									
									// Check for jump over page boundary. If the row being-activated is
									// on another page, then redraw the grid and get the row.
									if( allowCustomPaging 
										&& indexRow == null
										&& pager.CurrentPageIndex > 1
									)
									{
										iNewPage = pager.CurrentPageIndex - 1;

										gridObj.OnPageIndexChanged(iNewPage, iNewPage+1);
										pageCount = pager.PageCount;
										rowsPerPage = pager.PageSize;

										//Need to figure out the last row of the last page
										indexRow = gridObj.Rows[gridObj.Rows.Count -1];
										while (indexRow.HasChildRows)
										{
											indexRow = indexRow.Rows[indexRow.Rows.Count-1];
										}

										// Ancestors are expanded so the row picked on the new page
										// is visible.
										indexRow.ExpandAncestors();
										row = indexRow;
										gridObj.DisplayLayout.ActiveRow = indexRow;

										--jumpCount;
									}
							
									// The previous row is the first one.
									if ( null != indexRow && ( null == indexRow.ParentCollection.GetPreviousRowDepthFirst( indexRow ) ) )
									{
										row = indexRow;
										indexRow = null;

										--jumpCount;
									}
							
									while (jumpCount > 0 && indexRow != null)
									{
										// Get the previous row in the collection.
										row = indexRow;
										indexRow = row.ParentCollection.GetPreviousRowDepthFirst(row);
									
										// Check for jump over page boundary. If the row being-activated is
										// on another page, then redraw the grid and get the row.
										if( allowCustomPaging 
											&& indexRow == null
											&& pager.CurrentPageIndex > 1
										)
										{
											iNewPage = pager.CurrentPageIndex - 1;

											gridObj.OnPageIndexChanged(iNewPage, iNewPage+1);
											pageCount = pager.PageCount;
											rowsPerPage = pager.PageSize;

											//Need to figure out the last row of the last page
											indexRow = gridObj.Rows[gridObj.Rows.Count -1];
											while (indexRow.HasChildRows)
											{
												indexRow = indexRow.Rows[indexRow.Rows.Count-1];
											}

											//Make sure to set the new active row
											row = indexRow;
											gridObj.DisplayLayout.ActiveRow = indexRow;
										}
										--jumpCount;
									}
							
									// set the first row.
									row.ExpandAncestors();
									selectedRowIndex = row.Index;
									newActiveRow = row;

									if ( allowPaging && !allowCustomPaging && pager.CurrentPageIndex > 1 && null != row.Band )
									{
										UltraWebGrid.UltraGridRow parent;

										for ( parent = row.ParentRow; parent != null; parent = parent.ParentRow )
										{
											parent.Expand(true);
											// The loop finishes with the top-level ancestor's
											// index, which is what decides the page.
											selectedRowIndex = parent.Index;
										}
										// This gives a 1-based page from a 0-based top-level
										// index. With index 24 and 10 rows per page the page is 3.
										iNewPage = selectedRowIndex / rowsPerPage + 1;
									}
								}
								catch(NullReferenceException )
								{
								}
							}
							break;
					}
					break;
				}
				case NavUnit.Page: // move by page
				{
					if (allowPaging)
					{
						// Paging by page turns on the grid's internal rows management.
						gridObj.DisplayLayout.EnableInternalRowsManagement = true;
					
						// Get the number of page to move.
						int nPages = (int)stepInfo.StepResolved;

						// If the active row is a child, find the parent (root-level row)
						if (activeRow != null)
						{
							row = activeRow;
							
							while (row.HasParent)
							{
								row = row.ParentRow;
							}
							
							// The page move starts from the top-level row that holds the active
							// row.
							selectedRowIndex = row.Index;
						}
						else
						{
							selectedRowIndex = 0;
						}

						// move to new page
						switch (stepInfo.Direction)
						{
							case NavDirection.Forward:
								iNewPage = pager.CurrentPageIndex + nPages;
								iNewPage = Math.Min(pageCount, iNewPage);
								if ( allowCustomPaging )
								{
									gridObj.OnPageIndexChanged(iNewPage, pager.CurrentPageIndex);
									pageCount = pager.PageCount;
									rowsPerPage = pager.PageSize;
								}
								else
								{
									// With client-side paging all rows are loaded, so the index
									// moves by whole pages. For example, index 3 moved 2 pages of
									// 10 becomes 23.
									selectedRowIndex = 
										selectedRowIndex + (nPages * rowsPerPage);
								}

                                selectedRowIndex = Math.Min(gridObj.Rows.Count - 1, selectedRowIndex);
								break;
							case NavDirection.Back:
								iNewPage = pager.CurrentPageIndex - nPages;
								iNewPage = Math.Max(1, iNewPage);
								if ( allowCustomPaging )
								{
									gridObj.OnPageIndexChanged(iNewPage, pager.CurrentPageIndex);
									pageCount = pager.PageCount;
									rowsPerPage = pager.PageSize;
								}
								else
								{
									selectedRowIndex =
										selectedRowIndex - (nPages * rowsPerPage);
								}

                                selectedRowIndex = Math.Max(0, selectedRowIndex);
								break;
						}
					}
					break;
				}
			}
			
			// Set page to new page if needed.
			if (iNewPage >= 0)
			{
				gridObj.DisplayLayout.Pager.CurrentPageIndex = iNewPage;
			}

			
			// Set new active row.
			if (selectedRowIndex >= 0)
			{
				// The index paths set only selectedRowIndex and currentLevel. The traversal paths
				// set newActiveRow directly.
				if ( null == newActiveRow )
				{
					if( currentLevel > 0)
					{
						// For child rows the index is relative to the active row's sibling
						// collection.
						gridObj.DisplayLayout.ActiveRow = 
							activeRow.ParentCollection[selectedRowIndex];
					}
					else
					{
						gridObj.DisplayLayout.ActiveRow =
							gridObj.Rows[selectedRowIndex];
					} 
					return;
				}

				gridObj.DisplayLayout.ActiveRow = newActiveRow;
						
				// Expand the collapsed parent rows to display the new active row.
				UltraWebGrid.UltraGridRow parentRow = newActiveRow.ParentRow;
				// Only collapsed ancestors are expanded, and the walk stops at the first expanded
				// one.
				while( null != parentRow && !parentRow.Expanded )
				{ 
                    parentRow.Expand(true);

					parentRow = parentRow.ParentRow;
				}
			}
		}
		#endregion //Private Methods / Functions

		#region ISupportPresetSerialization Members

		/// <summary>
		/// Returns the preset mask document that determines which properties are
		/// serialized in presets.
		/// </summary>
		XmlDocument ISupportPresetSerialization.FilterDocument
		{
			get
			{
				if ( null != this.filterDoc )
					return this.filterDoc;

				XmlDocument internalFilterDoc = null;
				Stream presetMaskFile = null;
				XmlTextReader xmlReader = null;

				try
				{
					presetMaskFile = typeof(WebNavBar).Assembly.GetManifestResourceStream(
						"Infragistics.WebUI.WebNavBar.WebNavBarPresetMask.xml");

					// Resource not found.
					if ( null == presetMaskFile ) { return null; }

					// create read-only file readers
					xmlReader = new XmlTextReader(presetMaskFile);

					if (xmlReader != null)
					{
						// build a default XmlDocument 
						internalFilterDoc = new XmlDocument();

						// load the Preset Mask
						internalFilterDoc.Load(xmlReader);
					}
					this.filterDoc = internalFilterDoc;
				}
				catch (Exception)
				{
					// An exception should not break the code; the object is then not presettable.
				}
				finally
				{
					// close the file handles
					if ( null != xmlReader )
						xmlReader.Close();
					xmlReader = null;
					if ( null != presetMaskFile )
						presetMaskFile.Close();
					presetMaskFile = null;
				}
					
				return this.filterDoc;
			}
		}

		/// <summary>
		/// Writes a definition that describes the current user interface
		/// (UI) of the control to a file along with the supplied name, description, included control objects and
		/// <see cref="PresetType"/>.
		/// </summary>
		/// <param name="filePath">Path and filename for saving the Preset XML definition.</param>
		/// <param name="name">Name of the Preset</param>
		/// <param name="desc">Description of the Preset</param>
		/// <param name="presetType">Specifies the type of objects to be serialized.</param>
		public void SavePreset(string filePath, string name, string desc,
			Infragistics.WebUI.WebNavBar.PresetType presetType)
		{
			// invoke the Serializer's save preset method to persist
			// the preset definition
			Serializer.SavePreset(this, filePath, name, desc, presetType);
		}
		
		/// <summary>
		/// Writes a definition that describes the current user interface
		/// (UI) of the control to the provided text writer along with the supplied name, description, included control objects and
		/// <see cref="PresetType"/>.
		/// </summary>
		/// <param name="textWriter">Writer for saving the Preset XML definition.</param>
		/// <param name="name">Name of the Preset</param>
		/// <param name="desc">Description of the Preset</param>
		/// <param name="presetType">Specifies the type of objects to be serialized.</param>
		public void SavePreset(TextWriter textWriter, string name, string desc,
			Infragistics.WebUI.WebNavBar.PresetType presetType)
		{
			// invoke the Serializer's save preset method to persist
			// the preset definition
			Serializer.SavePreset(this, textWriter, name, desc, presetType);
		}
		
		/// <summary>
		/// Writes a definition that describes the current user interface
		/// (UI) of the control to the provided Stream along with the supplied name, description, included control objects and
		/// <see cref="PresetType"/>.
		/// </summary>
		/// <param name="stream">Stream for saving the Preset XML definition.</param>
		/// <param name="name">Name of the Preset</param>
		/// <param name="desc">Description of the Preset</param>
		/// <param name="presetType">Specifies the type of objects to be serialized.</param>
		public void SavePreset(Stream stream, string name, string desc,
			PresetType presetType)
		{
			// invoke the Serializer's save preset method to persist
			// the preset definition
			Serializer.SavePreset(this, stream, name, desc, presetType);
		}

		/// <summary>
		/// Reads a definition that describes the UI from a file on disk.
		/// </summary>
		/// <param name="filePath">Path and filename where the preset will be loaded from.</param>
		/// <param name="reset">If set to true, then the current state of UI will be reset before applying the specified Preset.</param>
		public void LoadPreset(string filePath, bool reset)
		{
			// invoke the Serializer's load method to get the
			// attributes of the control from the preset file
			Serializer.LoadPreset(this, filePath, reset);
		}

		/// <summary>
		/// Reads a definition that describes the UI from a Stream.
		/// </summary>
		/// <param name="stream">A Stream where the preset will be loaded from.</param>
		/// <param name="reset">If set to true, then the current state of UI will be reset before applying the specified Preset.</param>
		public void LoadPreset(Stream stream, bool reset)
		{
			// invoke the Serializer's load method to get the
			// attributes of the control from the preset stream
			Serializer.LoadPreset(this, stream, reset);
		}

		/// <summary>
		/// Reads a definition that describes the UI from a TextReader.
		/// </summary>
		/// <param name="reader">A TextReader where the preset will be loaded from.</param>
		/// <param name="reset">If set to true, then the current state of UI will be reset before applying the specified Preset.</param>
		public void LoadPreset(TextReader reader, bool reset)
		{
			// invoke the Serializer's load method to get the
			// attributes of the control from the preset stream
			Serializer.LoadPreset(this, reader, reset);
		}

		#endregion //ISupportPresetSerialization Members

		#region Button Handlers

		private void HandleMoveNext( object sender, ButtonEvent bea )
		{
			this.OnNext( bea );
		}

		private void HandleMovePrev( object sender, ButtonEvent bea )
		{
			this.OnPrevious( bea );
		}

		private void HandleFastForward( object sender, ButtonEvent bea )
		{
			this.OnForward( bea );
		}

		private void HandleReverse( object sender, ButtonEvent bea )
		{
			this.OnReverse( bea );
		}

		private void HandleMoveToStart( object sender, ButtonEvent bea )
		{
			this.OnStart( bea );
		}

		private void HandleMoveToEnd( object sender, ButtonEvent bea )
		{
			this.OnEnd( bea );
		}

		private void HandleInsert( object sender, ButtonEvent bea )
		{
			this.OnInsert( bea );
		}

		private void HandleDelete( object sender, ButtonEvent bea )
		{
			this.OnDelete( bea );
		}

		/// <summary>
		/// Moves to the next row and raises the BeforeMoveNext and AfterMoveNext events.
		/// </summary>
		protected virtual void OnNext( ButtonEvent bea )
		{
			bool cancel = false;
			NavStep step = bea.Data as NavStep;

			if ( null != this.BeforeMoveNext )
			{
				BeforeNavigateEventArgs beforeArgs = new BeforeNavigateEventArgs( step );
				this.BeforeMoveNext( this, beforeArgs );
				cancel = beforeArgs.Cancel;
			}

			if ( !cancel )
			{
				if ( null != this.mGrid )
					this.ExecuteNavStep( this.mGrid, step );

				if ( null != this.AfterMoveNext )
					this.AfterMoveNext( this, new AfterNavigateEventArgs( step ) );
			}
		}

		/// <summary>
		/// Moves to the previous row and raises the BeforeMovePrev and AfterMovePrev events.
		/// </summary>
		protected virtual void OnPrevious( ButtonEvent bea )
		{
			bool cancel = false;
			NavStep step = bea.Data as NavStep;

			if ( null != this.BeforeMovePrev )
			{
				BeforeNavigateEventArgs beforeArgs = new BeforeNavigateEventArgs( step );
				this.BeforeMovePrev( this, beforeArgs );
				cancel = beforeArgs.Cancel;
			}

			if ( !cancel )
			{
				if ( null != this.mGrid )
					this.ExecuteNavStep( this.mGrid, step );

				if ( null != this.AfterMovePrev )
					this.AfterMovePrev( this, new AfterNavigateEventArgs( step ) );
			}
		}

		/// <summary>
		/// Moves forward and raises the BeforeMoveForward and AfterMoveForward events.
		/// </summary>
		protected virtual void OnForward( ButtonEvent bea )
		{
			bool cancel = false;
			NavStep step = bea.Data as NavStep;

			if ( null != this.BeforeMoveForward )
			{
				BeforeNavigateEventArgs beforeArgs = new BeforeNavigateEventArgs( step );
				this.BeforeMoveForward( this, beforeArgs );
				cancel = beforeArgs.Cancel;
			}

			if ( !cancel )
			{
				if ( null != this.mGrid )
					this.ExecuteNavStep( this.mGrid, step );

				if ( null != this.AfterMoveForward )
					this.AfterMoveForward( this, new AfterNavigateEventArgs( step ) );
			}
		}

		/// <summary>
		/// Moves backward and raises the BeforeMoveBackward and AfterMoveBackward events.
		/// </summary>
		protected virtual void OnReverse( ButtonEvent bea )
		{
			bool cancel = false;
			NavStep step = bea.Data as NavStep;

			if ( null != this.BeforeMoveBackward )
			{
				BeforeNavigateEventArgs beforeArgs = new BeforeNavigateEventArgs( step );
				this.BeforeMoveBackward( this, beforeArgs );
				cancel = beforeArgs.Cancel;
			}

			if ( !cancel )
			{
				if ( null != this.mGrid )
					this.ExecuteNavStep( this.mGrid, step );

				if ( null != this.AfterMoveBackward )
					this.AfterMoveBackward( this, new AfterNavigateEventArgs( step ) );
			}
		}

		/// <summary>
		/// Moves to the first row and raises the BeforeMoveToStart and AfterMoveToStart events.
		/// </summary>
		protected virtual void OnStart( ButtonEvent bea )
		{
			bool cancel = false;
			NavStep step = bea.Data as NavStep;

			if ( null != this.BeforeMoveToStart )
			{
				BeforeNavigateEventArgs beforeArgs = new BeforeNavigateEventArgs( step );
				this.BeforeMoveToStart( this, beforeArgs );
				cancel = beforeArgs.Cancel;
			}

			if ( !cancel )
			{
				if ( null != this.mGrid )
					this.ExecuteNavStep( this.mGrid, step );

				if ( null != this.AfterMoveToStart )
					this.AfterMoveToStart( this, new AfterNavigateEventArgs( step ) );
			}
		}

		/// <summary>
		/// Moves to the last row and raises the BeforeMoveToEnd and AfterMoveToEnd events.
		/// </summary>
		protected virtual void OnEnd( ButtonEvent bea )
		{
			bool cancel = false;
			NavStep step = bea.Data as NavStep;

			if ( null != this.BeforeMoveToEnd )
			{
				BeforeNavigateEventArgs beforeArgs = new BeforeNavigateEventArgs( step );
				this.BeforeMoveToEnd( this, beforeArgs );
				cancel = beforeArgs.Cancel;
			}

			if ( !cancel )
			{
				if ( null != this.mGrid )
					this.ExecuteNavStep( this.mGrid, step );

				if ( null != this.AfterMoveToEnd )
					this.AfterMoveToEnd( this, new AfterNavigateEventArgs( step ) );
			}
		}

		/// <summary>
		/// Inserts a row into the grid when the insert button was clicked.
		/// </summary>
		protected virtual void OnInsert( ButtonEvent bea )
		{
			if ( null == this.mGrid )
				return;

			TBarButton insertButton = this.mExtButtons.Insert;
			// This handler is attached to every toolbar click, so clicks on other buttons are
			// ignored.
			if ( bea.Button != insertButton )
				return;

			UltraWebGrid.UltraWebGrid grid = this.mGrid;
			UltraWebGrid.UltraGridRow row = grid.DisplayLayout.ActiveRow;
			InsertRowLocation location = this.mInsertRowLoc;

			// Because && binds tighter than ||, a Yes default allows insertion on its own. A
			// NotSet default needs an active row whose band allows adding.
			bool insertAllowed = grid.DisplayLayout.AllowAddNewDefault == UltraWebGrid.AllowAddNew.Yes
				|| grid.DisplayLayout.AllowAddNewDefault == UltraWebGrid.AllowAddNew.NotSet
				&& null != row && null != row.Band && row.Band.AllowAdd == UltraWebGrid.AllowAddNew.Yes;

			if ( !insertAllowed )
				throw new System.Data.ReadOnlyException( SR.GetString( "LE_InsertNotAllowed" ) );

			bool cancel = false;
			if ( null != this.BeforeInsertRow )
			{
				BeforeInsertRowEventArgs beforeArgs = new BeforeInsertRowEventArgs( row, location );
				this.BeforeInsertRow( this, beforeArgs );
				cancel = beforeArgs.Cancel;
				// Handlers may replace the target row and location before the insert.
				row = beforeArgs.Current as UltraWebGrid.UltraGridRow;
				location = beforeArgs.Location;
			}

			if ( cancel )
				return;

			if ( null != row )
			{
				switch ( location )
				{
					case InsertRowLocation.Before:
						row = grid.ApplyPendingInsertion( row.ParentRow, true, row.Index );
						break;
					case InsertRowLocation.After:
						row = grid.ApplyPendingInsertion( row.ParentRow, true, row.Index + 1 );
						break;
					case InsertRowLocation.Child:
						row = grid.ApplyPendingInsertion( row, false, -1 );
						break;
				}
			}
			else
			{
				switch ( location )
				{
					case InsertRowLocation.Before:
						// With no active row, Before inserts at index 0, After appends, and Child
						// throws.
						row = grid.ApplyPendingInsertion( null, true, 0 );
						break;
					case InsertRowLocation.After:
						row = grid.ApplyPendingInsertion( null, false, -1 );
						break;
					case InsertRowLocation.Child:
						throw new InvalidOperationException( SR.GetString( "LE_NullChildInsertRequest" ) );
				}
			}

			if ( null != row && grid.DisplayLayout.EnableInternalRowsManagement )
				grid.PerformGroupRows();

			if ( null != this.AfterInsertRow )
				this.AfterInsertRow( this, new AfterInsertRowEventArgs( row ) );
		}

		/// <summary>
		/// Deletes the selected rows, or the active row, when the delete button was clicked.
		/// </summary>
		protected virtual void OnDelete( ButtonEvent bea )
		{
			if ( null == this.mGrid )
				return;

			TBarButton deleteButton = this.mExtButtons.Delete;
			// As with insert, only clicks on the delete button act.
			if ( bea.Button != deleteButton )
				return;

			UltraWebGrid.UltraWebGrid grid = this.mGrid;
			UltraWebGrid.SelectedRowsCollection selectedRows = grid.DisplayLayout.SelectedRows;
			UltraWebGrid.UltraGridRow activeRow = grid.DisplayLayout.ActiveRow;
			int count = selectedRows.Count;
			bool activeRowDeleted = false;
			bool allowedByDefault = grid.DisplayLayout.AllowDeleteDefault == UltraWebGrid.AllowDelete.Yes;
			bool allowedByBand = grid.DisplayLayout.AllowDeleteDefault == UltraWebGrid.AllowDelete.NotSet;
			UltraWebGrid.UltraGridRow[] rowsToDelete;

			if ( count != 0 )
			{
				rowsToDelete = new UltraWebGrid.UltraGridRow[count];
				for ( int i = 0; i < count; i++ )
				{
					rowsToDelete[i] = selectedRows[i];
					if ( null != selectedRows[i].Band )
					{
						// Rows may be deleted either under a Yes default when no row's band says
						// No, or under a NotSet default when every band says Yes.
						allowedByDefault &= selectedRows[i].Band.AllowDelete != UltraWebGrid.AllowDelete.No;
						allowedByBand &= selectedRows[i].Band.AllowDelete == UltraWebGrid.AllowDelete.Yes;
					}
				}
			}
			else if ( null != activeRow )
			{
				rowsToDelete = new UltraWebGrid.UltraGridRow[] { activeRow };
				activeRowDeleted = true;
				count = 1;
				if ( null != activeRow.Band )
				{
					allowedByDefault &= activeRow.Band.AllowDelete != UltraWebGrid.AllowDelete.No;
					allowedByBand &= activeRow.Band.AllowDelete == UltraWebGrid.AllowDelete.Yes;
				}
			}
			else
			{
				rowsToDelete = new UltraWebGrid.UltraGridRow[0];
			}

			if ( !allowedByDefault && !allowedByBand )
				throw new System.Data.ReadOnlyException( SR.GetString( "LE_DeleteNotAllowed" ) );

			bool cancel = false;
			if ( null != this.BeforeDeleteRow )
			{
				BeforeDeleteRowEventArgs beforeArgs = new BeforeDeleteRowEventArgs( rowsToDelete );
				this.BeforeDeleteRow( this, beforeArgs );
				cancel = beforeArgs.Cancel;
				// Handlers may replace the set of rows, and the count is taken from the
				// replacement.
				rowsToDelete = (UltraWebGrid.UltraGridRow[])beforeArgs.Rows;
				count = rowsToDelete.Length;
			}

			if ( cancel )
				return;

			XmlDocument deletionDoc = new XmlDocument();
			XmlElement deletedRows = deletionDoc.CreateElement( "DeletedRows" );

			for ( int i = 0, len = count; i < len; i++ )
			{
				UltraWebGrid.UltraGridRow row = rowsToDelete[i];
				if ( null != row )
				{
					string rowPage = this.CalculateRowPage( row );
					string rowPath = this.CalculateRowPath( row );
					XmlElement rowElement = deletionDoc.CreateElement( rowPath );
					if ( null != rowPage )
					{
						XmlAttribute levelAttribute = deletionDoc.CreateAttribute( "level" );
						levelAttribute.Value = rowPage;
						rowElement.Attributes.Append( levelAttribute );
					}
					deletedRows.AppendChild( rowElement );

					if ( row == activeRow )
						activeRowDeleted = true;
				}
				else
				{
					// Null entries are not counted, so AfterDeleteRow reports only real rows.
					count--;
				}
			}

			// Move the active row away from the deleted one.
			if ( activeRowDeleted )
			{
				// The active row moves to its next sibling, otherwise its previous sibling,
				// otherwise its parent, before the deletion is applied.
				if ( activeRow.HasNextSibling )
					activeRow = activeRow.NextRow;
				else if ( activeRow.HasPrevSibling )
					activeRow = activeRow.PrevRow;
				else if ( activeRow.HasParent )
					activeRow = activeRow.ParentRow;

				grid.DisplayLayout.ActiveRow = activeRow;
			}

			if ( count > 0 )
				deletedRows = grid.SortPendingDeletions( deletedRows ) as XmlElement;

			deletionDoc.AppendChild( deletedRows );

			for ( int i = 0, len = rowsToDelete.Length; i < len; i++ )
			{
				UltraWebGrid.UltraGridRow row = rowsToDelete[i];
				if ( null != row )
					grid.ApplyPendingDeletion( row );
			}

			if ( count > 0 )
				grid.PerformGroupRows();

			if ( null != this.AfterDeleteRow )
				this.AfterDeleteRow( this, new AfterDeleteRowEventArgs( count ) );
		}

		private void HandleNavigationEvent( object sender, ButtonEvent bea )
		{
			if ( sender == this.mNavButtons.Next )
				this.OnNext( bea );
			else if ( sender == this.mNavButtons.Prev )
				this.OnPrevious( bea );
			else if ( sender == this.mNavButtons.FastForward )
				this.OnForward( bea );
			else if ( sender == this.mNavButtons.Rewind )
				this.OnReverse( bea );
			else if ( sender == this.mNavButtons.Start )
				this.OnStart( bea );
			else if ( sender == this.mNavButtons.End )
				this.OnEnd( bea );
		}

		private string CalculateRowPage( UltraWebGrid.UltraGridRow row )
		{
			string rowPage = null;
			return rowPage;
		}

		// Builds the client side identifier of the row, for example "Grid1r_0_3".
		//
		private string CalculateRowPath( UltraWebGrid.UltraGridRow row )
		{
			string rowPath = string.Empty;

			if ( null != this.mGrid )
			{
				// A top-level row with index 5 gives "Grid1r_5".
				StringBuilder path = new StringBuilder( row.Index.ToString() );
				UltraWebGrid.UltraGridRow parent = row.ParentRow;

				path.Insert( 0, '_' );
				for ( ; null != parent; parent = parent.ParentRow )
				{
					path.Insert( 0, parent.Index.ToString() );
					path.Insert( 0, '_' );
				}
				path.Insert( 0, 'r' );
				path.Insert( 0, this.mGrid.ClientID );

				rowPath = path.ToString();
			}

			return rowPath;
		}

		#endregion //Button Handlers

		#region UltraWebToolbar.IButtonFactoryPlugIn Interface
		bool IButtonFactoryPlugIn.HasCache
		{
			get
			{
				return true;
			}
		}

		ITBarButton IButtonFactoryPlugIn.Create()
		{
			return new NavButton();
		}

		ITBarButton IButtonFactoryPlugIn.Create(string text)
		{
			NavButton nb = new NavButton();
			nb.Text = text;
			return nb;
		}

		/// <summary>
		/// Creates a button by a key for a button factory. 
		/// </summary>
		/// <param name="key">Button key</param>
		/// <param name="useCache">Boolean value that indicates whether to use cache.</param>
		/// <returns></returns>
		ITBarButton IButtonFactoryPlugIn.Create(string key, bool useCache)
		{
			// The key has the format "NavBarID#o:nn" where 'nn' is the numerical
			// identifier of the wanted NavButton instance.
			
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}

			// For example, "NavBar1#o:3" splits into "NavBar1", "o" and "3", and the third part is
			// the cache index.
			string[] strings = key.Split(cacheSeparators);

			//try retrieving from cache
			try
			{
				return mNavButtons[Int32.Parse(strings[2])];
			}
			catch(IndexOutOfRangeException)
			{
				// Ignore, it's all right failing to get from cache
			}
			catch(FormatException)
			{
				// Ignore, it's all right failing to get from cache
			}
			
			// This is the scenario when the cache fails
			NavButton newButton = new NavButton();

			newButton.Key = key;
						
			//return the new button
			return newButton;
		}

		#endregion //UltraWebToolbar.IButtonFactoryPlugIn Interface

		/// <summary>
		/// Releases the resources held by the control.
		///	</summary>
		void IDisposable.Dispose()
		{
			// release the pertinent resources to reduce memory consumption
			if ( null != this.license )
			{
				this.license.Dispose();
				this.license = null;
			}

			// Unhook component changed events.
			if (this.componentChangeService != null)
			{
				this.componentChangeService.ComponentAdded -=
					new System.ComponentModel.Design.ComponentEventHandler(
						this.OnComponentAdded);
				this.componentChangeService.ComponentRemoved -=
					new System.ComponentModel.Design.ComponentEventHandler(
						this.OnComponentRemoved);
			}

			if (this.mNavButtons != null)
			{
				((IDisposable)this.mNavButtons).Dispose();
			}

			if (this.mExtButtons != null)
			{
				((IDisposable)this.mExtButtons).Dispose();
			}

			// set the pointer to the customized toolbar's designer to null
			if( null != this.mToolbar )
			{
				// The designer link is cleared before disposing so that the toolbar does not call
				// back into it.
				this.mToolbar.toolbarDesigner = null;
				this.mToolbar.Dispose();
				this.mToolbar = null;
			}

			if (this.mGrid != null)
			{
				this.mGrid = null;
			}
				
			// call the base class dispose method
			base.Dispose();
		}

		#region IToolbarContainer Interface

		[EditorBrowsable(EditorBrowsableState.Never)]
		UltraWebToolbar.UltraWebToolbar IToolbarContainer.GetToolbar()
		{
			return this.Toolbar;
		}

		/// <summary>
		/// Property indicating whether the toolbar is docked to the grid.
		/// </summary>
		bool IToolbarContainer.IsIconified
		{
			get
			{
				return this.IsDocked();
			}
		}

		/// <summary>
		/// Method called by the viewstate load listener (Toolbar) to allow the NavBarContainer to load any
		/// state specific to the container.
		/// </summary>
		void IToolbarContainer.ViewStateLoaded()
		{
			//load the theme before anything else gets loaded
			mTheme = Theme;

			//start with loading the general stuff from viewstate
			mInsertRowLoc = InsertRowLocationDefault;
			javaScriptFilename = JavaScriptFileName;

			//load the viewstate for the nav and extension buttons
			mNavButtons.OnLoad();
			mExtButtons.OnLoad();

			// Now set up the GridID since the grid may not have been found before.
			EnsureGridID( GridID, mGrid );
		}
		#endregion

		#region IProvideDesignTimeHtml Interface

		string IProvideDesignTimeHtml.GetDesignTimeHtml()
		{
			// The designer may ask for HTML before the page lifecycle has initialized the control.
			if ( !this.isInitd )
				this.OnInit( null );

			if ( null == this.Page )
				return ((IProvideDesignTimeHtml)this.Toolbar).GetDesignTimeHtml();

			Stream stream = new MemoryStream();
			StreamWriter streamWriter = new StreamWriter( stream );
			StreamReader streamReader = null;
			HtmlTextWriter htmlWriter = new HtmlTextWriter( streamWriter );

			this.ActualRender( htmlWriter );
			htmlWriter.Flush();
			stream.Flush();
			stream.Seek( 0, SeekOrigin.Begin );

			streamReader = new StreamReader( stream );
			string html = streamReader.ReadToEnd();

			htmlWriter.Close();
			stream.Close();

			return html;
		}

		#endregion

		/// <summary>
		/// The child controls of the navigator bar.
		/// </summary>
		public override ControlCollection Controls
		{
			get
			{
				return base.Controls;
			}
		}

		/// <summary>
		/// Initializes a dynamically created navigator bar and its buttons.
		/// </summary>
		public void Initialize()
		{
			this.EnsureChildControls();

			if ( null == this.mNavButtons )
				this.mNavButtons = new NavButtonCollection( this );

			if ( null == this.mExtButtons )
				this.mExtButtons = new ExtensionButtonCollection( this );

			// Buttons that have already loaded state cannot be switched to dynamic instances.
			if ( this.mNavButtons.mAlreadyLoaded )
				throw new InvalidOperationException();

			this.mNavButtons.mDynamicInstance = true;
			this.mExtButtons.mDynamicInstance = true;

			this.PropagateThemeToButtons();
		}

		private void PropagateThemeToButtons()
		{
			NavBarTheme themeInEffect = this.ThemeResolved;
			this.mNavButtons.Init( this.mToolbar, themeInEffect );
			this.mExtButtons.Init( this.mToolbar, themeInEffect );
		}
		
		protected bool IsDocked()
		{
			// Detect whether or not the navigator bar is docked.
			return (this.dockPosition != NavBarPosition.Floating && string.Empty != this.gridID);
		}

		#region CreateChildControls

		protected override void CreateChildControls()
		{
			// Make the toolbar...
			this.mToolbar = new UltraWebToolbar.UltraWebToolbar();
			// Load ViewState via IToolbarContainer.
			this.mToolbar.LoadViewStateListener = this;
			this.mToolbar.ID = "ToolBar";
			// Provide default ImageDirectory.
			//
			this.mToolbar.ImageDirectory = "/ig_common/Images/";

			// Hide the toolbar's element, it's the containee
			this.mToolbar.IsOverriden = true;

			// Set the default theme
			NavBarTheme themeInEffect = ThemeResolved;

			// Set defaults for padding.
			this.mToolbar.DefaultStyle.Padding.Left = Unit.Empty; 
			this.mToolbar.DefaultStyle.Padding.Top = Unit.Empty;
			this.mToolbar.DefaultStyle.Padding.Right = Unit.Empty; 
			this.mToolbar.DefaultStyle.Padding.Bottom = Unit.Empty; 

			// Width of the buttons in nav bar is 20 pixels.
			//
			this.mToolbar.ItemWidthDefault = new Unit(20);

			// Width of the toolbar is 1%.
			// 
			this.mToolbar.Width = new Unit(1,UnitType.Percentage);

			// Assign the custom methods for creating buttons...
			((IButtonFactory)this.mToolbar).FactoryMethod = this;

			if (this.IsDesignMode())
			{
				if ( null == this.mNavButtons )
				{
					// Create the navigator buttons.
					this.mNavButtons = new NavButtonCollection( this );
					this.mNavButtons.Init( this.mToolbar, themeInEffect );
				}

				if ( null == this.mExtButtons )
				{
					// Create the extension buttons.
					this.mExtButtons = new ExtensionButtonCollection( this );
					this.mExtButtons.Init( this.mToolbar, themeInEffect );
				}				
			}

			// Set add the event handler to catch the movement of the toolbar.
			this.mToolbar.LocationChanged += this.handleToolbarMovement;

			// Inject the control into the container's collection
			this.Controls.Add(this.mToolbar);

			childrenCreated = true;
		}
		#endregion CreateChildControls

		#region PreRenderNavBar

		//PreRender for the webnavbar
		public void PreRenderNavBar(object sender, System.EventArgs e)
		{
			if ( null == this.Page )
				return;

			if ( null == mGrid 
				&& null != gridID 
				&& gridID.Length > 0 )
			{
				// Re-synchronize the grid every time with the gridID.
				//
				EnsureGridID( gridID, mGrid );
				
				// Notify designer of change.
				if (mGrid != null)
				{
					RefreshNavBar( mGrid, false );
				}			
			}

			// Don't make nav buttons get postbacks if corresponding clientside events have been
			// specified. Since if we did, we would get duplicate events. Once in the clientside
			// as well as server side.
			//
			bool eventHandlersExist = false;

			// Start button
			if ( null != this.BeforeMoveToStart || null != this.AfterMoveToStart
				|| "" == this.clientSideEvents.BeforeMoveToStart
				&& "" == this.clientSideEvents.AfterMoveToStart )
			{	
				// This branch runs when a server handler exists or no client handler is set. A
				// button then posts back only when a server handler has subscribers, and
				// AutoPostBack is never turned off here once it is on.
				eventHandlersExist = null != this.BeforeMoveToStart  && this.BeforeMoveToStart.GetInvocationList( ).Length > 0
					|| null != this.AfterMoveToStart && this.AfterMoveToStart.GetInvocationList( ).Length > 0;

				this.mNavButtons.Start.AutoPostBack |= eventHandlersExist;
			}

			// Reverse (rewind) button
			if ( null != this.BeforeMoveBackward || null != this.AfterMoveBackward
				|| "" == this.clientSideEvents.BeforeMoveBackward
				&& "" == this.clientSideEvents.AfterMoveBackward )
			{	
				eventHandlersExist = null != this.BeforeMoveBackward  && this.BeforeMoveBackward.GetInvocationList( ).Length > 0
					|| null != this.AfterMoveBackward && this.AfterMoveBackward.GetInvocationList( ).Length > 0;
				
				this.mNavButtons.Rewind.AutoPostBack |= eventHandlersExist;
			}

			// Previous row button
			if ( null != this.BeforeMovePrev || null != this.AfterMovePrev
				|| "" == this.clientSideEvents.BeforeMovePrev
				&& "" == this.clientSideEvents.AfterMovePrev )
			{	
				eventHandlersExist = null != this.BeforeMovePrev  && this.BeforeMovePrev.GetInvocationList( ).Length > 0
					|| null != this.AfterMovePrev && this.AfterMovePrev.GetInvocationList( ).Length > 0;

				this.mNavButtons.Prev.AutoPostBack |= eventHandlersExist;
			}

			// Next row button
			if ( null != this.BeforeMoveNext || null != this.AfterMoveNext
				|| "" == this.clientSideEvents.BeforeMoveNext
				&& "" == this.clientSideEvents.AfterMoveNext )
			{	
				eventHandlersExist = null != this.BeforeMoveNext  && this.BeforeMoveNext.GetInvocationList( ).Length > 0
					|| null != this.AfterMoveNext && this.AfterMoveNext.GetInvocationList( ).Length > 0;

				this.mNavButtons.Next.AutoPostBack |= eventHandlersExist;
			}

			// Fast forward button
			if ( null != this.BeforeMoveForward || null != this.AfterMoveForward
				|| "" == this.clientSideEvents.BeforeMoveForward
				&& "" == this.clientSideEvents.AfterMoveForward )
			{	
				eventHandlersExist = null != this.BeforeMoveForward  && this.BeforeMoveForward.GetInvocationList( ).Length > 0
					|| null != this.AfterMoveForward && this.AfterMoveForward.GetInvocationList( ).Length > 0;

				this.mNavButtons.FastForward.AutoPostBack |= eventHandlersExist;
			}

			// End button
			if ( null != this.BeforeMoveToEnd || null != this.AfterMoveToEnd
				|| "" == this.clientSideEvents.BeforeMoveToEnd 
				&& "" == this.clientSideEvents.AfterMoveToEnd )
			{	
				eventHandlersExist = null != this.BeforeMoveToEnd  && this.BeforeMoveToEnd.GetInvocationList( ).Length > 0
					|| null != this.AfterMoveToEnd && this.AfterMoveToEnd.GetInvocationList( ).Length > 0;

				this.mNavButtons.End.AutoPostBack |= eventHandlersExist;
			}

			// Insert and delete operations post back only when server handlers exist.
			//
			if ( null == this.BeforeInsertRow && null == this.AfterInsertRow )
				this.mExtButtons.Insert.AutoPostBack = false;

			if ( null == this.BeforeDeleteRow && null == this.AfterDeleteRow )
				this.mExtButtons.Delete.AutoPostBack = false;

			// Configure the toolbar's ClientSideEvents... this should be set no matter what
			// because when we trigger our events, we'll have to let the client-side handler
			// deal with updating the display... 
			this.Toolbar.ClientSideEvents.Click = this.toolbarClickEvent;
			this.Toolbar.ClientSideEvents.MouseOver = this.toolbarMouseOverEvent;
			this.Toolbar.ClientSideEvents.MouseOut = this.toolbarMouseOutEvent;

			
			Infragistics.WebUI.Shared.Util.ClientScript.RegisterCommonScriptResource( this, this.Page, this.JavaScriptFileNameCommon );

			// tell the page to include the client-side script for this control.
			//
			string defaultFileName = JavascriptFileNameDefaultResource;
			Infragistics.WebUI.Shared.Util.ClientScript.ResolveAndRegisterClientScriptInclude( null, defaultFileName, this.JavaScriptFileName, 
							JS_FileNameDef, this, "IGWebNavBar", typeof(Infragistics.WebUI.WebNavBar.WebNavBar) );

			if ( this.IsDesignMode() )
			{
				// If we're in design mode, we need to set IsOverriden beforehand so the
				// toolbar wouldn't autoscale itself.
				if ( null != this.mToolbar
					&& ! this.mToolbar.IsOverriden )
					this.mToolbar.IsOverriden = true;
			}

			// Position the toolbar absolutely when it is movable, floating or not docked to a grid.
			if ( this.mToolbar.Movable 
				|| NavBarPosition.Floating == this.dockPosition
				|| null == this.mGrid )
			{
				this.mToolbar.Attributes.CssStyle["POSITION"] = 
					this.Attributes.CssStyle["POSITION"] = "absolute";
				if (this.Attributes.CssStyle["LEFT"] != null && this.Attributes.CssStyle["LEFT"].Length > 0)
					mToolbar.Attributes.CssStyle["LEFT"] = this.Attributes.CssStyle["LEFT"];
				else
					mToolbar.Attributes.CssStyle["LEFT"] = "0px";
				
				if (this.Attributes.CssStyle["TOP"] != null && this.Attributes.CssStyle["TOP"].Length > 0)
					mToolbar.Attributes.CssStyle["TOP"] = this.Attributes.CssStyle["TOP"];					
				else
					mToolbar.Attributes.CssStyle["TOP"] = "0px";
			}
			else
			{
				// Make the css position relative again!
				//
				this.mToolbar.Attributes.CssStyle["POSITION"] = "relative";
				this.mToolbar.Attributes.CssStyle["LEFT"] = "0";
				this.mToolbar.Attributes.CssStyle["TOP"] = "0";
			}

		}

		#endregion PreRenderNavBar

		#region Methods replacing the viewstate

		class DontResetRecord
		{
			public UltraWebToolbar.TBarButton Instance;
			public int Index;

			public DontResetRecord( UltraWebToolbar.TBarButton instance, int index )
			{
				this.Instance = instance;
				this.Index = index;
			}

			public override bool Equals( object other )
			{
				DontResetRecord otherInstance = other as DontResetRecord;
				
				return null != otherInstance &&
					( otherInstance.Instance == this.Instance && otherInstance.Index == this.Index );
			}

			public override int GetHashCode()
			{
				if ( null != this.Instance )
					return ( this.Instance.GetHashCode() & 0x0FFFFFFF ) * ( 1 + this.Index );

				return this.Index;
			}
		}

		private void AttachEmbeddedImageFilter( HtmlTextWriter output )
		{
			if ( null != this.Page )
			{
				this.savedTextWriter = output.InnerWriter;
				output.InnerWriter = new EmbeddedImageFilterWriter( this.Page, this.GetType( ), output.InnerWriter );
			}
		}

		private void DetachEmbeddedImageFilter( HtmlTextWriter output )
		{
			if ( null != this.savedTextWriter )
			{
				output.InnerWriter = this.savedTextWriter;
				this.savedTextWriter = null;
			}
		}

		private bool IsThemeCustom( NavBarTheme themeToCheck )
		{
			return themeToCheck == NavBarTheme.Custom;
		}

		private bool IsThemeEmbeddable( NavBarTheme themeToCheck )
		{
			// This relies on every embedded theme value coming at or after XpBlue_Embedded in the
			// enum.
			return themeToCheck >= NavBarTheme.XpBlue_Embedded;
		}

		// Makes an image path relative to the application root when app styling is in effect.
		private static bool NeedsAppRelativePrefix( string image )
		{
			// A path such as "XpBlue/next_up.gif" gets "~/" in front of it. Rooted paths like
			// "/..." or "./...", tilde paths, and paths with a scheme containing ':' are left
			// alone.
			return image[ 0 ] != '/' && image[ 0 ] != '.' && image[ 0 ] != '~'
				&& image.IndexOf( '/' ) >= 1 && image.IndexOf( ':' ) < 0;
		}

		private void InitializeDefaultImagesOnButton( Infragistics.WebUI.UltraWebToolbar.TBarButton button, string themeDir, bool createBipp )
		{
			// imagesRequired indicates whether any of the 4 images was set here.
			//
			bool imagesRequired = false;

			string key = button.Key;

			IButtonImagePropertySpecifiedFlagProvider flagProvider = null;

			// So we can differentiate whether ImageDirectory is requested inside render.
			//
			imageDirectoryRequestedInsideRender = true;

			if ( createBipp )
			{
				button.bippImpl = new Infragistics.WebUI.WebNavBar.ButtonImagePropertyProvider( this.Page, button );
				flagProvider = button.bippImpl.SpecifiedFlags;
			}
			else
			{
				button.bippImpl = new NeutralButtonImagePropertyProvider( this.Page, button );
				flagProvider = button.bippImpl.SpecifiedFlags;
			}

			Infragistics.WebUI.WebControls.IProvideImageDirectoryResolution resolver =
				(Infragistics.WebUI.WebControls.IProvideImageDirectoryResolution)this.mToolbar;

			// Set default NavBtn up_image.
			string currentImage = button.Image;
			if ( ! flagProvider.IsDefaultImageSpecified )
			{
				if ( null == currentImage || 0 == currentImage.Length)
				{
					// A theme folder builds names such as "XpBlue/next_up.gif" from the button
					// key. With the custom theme the toolbar's image directory resolves the name
					// instead.
					button.Image = "" != themeDir 
						? string.Format( "{0}/{1}_up.gif", themeDir, key )
						: resolver.ResolveImageUrl( string.Format( "{0}_up.gif", key ) );
					
					if ( this.mToolbar.IsAppStyling ) // app styling
					{
						string imageToWatch = button.Image;

						if ( NeedsAppRelativePrefix( imageToWatch ) )
							button.Image =  "~/" + imageToWatch;
					}

					imagesRequired = true;
				}
			}
			else
			{
				this.dontResetButtons.Add( new DontResetRecord( button, 0 ) );
			}

			// Set highlighted NavBtn down_image.
			currentImage = button.SelectedImage;
			if ( ! flagProvider.IsSelectedImageSpecified )
			{
				if ( null == currentImage || 0 == currentImage.Length)
				{
					button.SelectedImage = "" != themeDir 
						? string.Format( "{0}/{1}_down.gif", themeDir, key )
						: resolver.ResolveImageUrl( string.Format( "{0}_down.gif", key ) );

					imagesRequired = true;

					if ( this.mToolbar.IsAppStyling ) // app styling
					{
						string imageToWatch = button.SelectedImage;

						if ( NeedsAppRelativePrefix( imageToWatch ) )
							button.SelectedImage =  "~/" + imageToWatch;
					}
				}
			}
			else
			{
				this.dontResetButtons.Add( new DontResetRecord( button, 2 ) );
			}

			// Set the Hover Image on this button.
			currentImage = button.HoverImage;
			if ( ! flagProvider.IsHoverImageSpecified	)
			{
				if ( null == currentImage || 0 == currentImage.Length)
				{
					button.HoverImage = "" != themeDir 
						? string.Format( "{0}/{1}_hover.gif", themeDir, key )
						: resolver.ResolveImageUrl( string.Format( "{0}_hover.gif", key ) );

					imagesRequired = true;

					if ( this.mToolbar.IsAppStyling ) // app styling
					{
						string imageToWatch = button.HoverImage;

						if ( NeedsAppRelativePrefix( imageToWatch ) )
							button.HoverImage =  "~/" + imageToWatch;
					}
				}
			}
			else
			{
				this.dontResetButtons.Add( new DontResetRecord( button, 1 ) );
			}

			// Set the Disabled Image on this button.
			currentImage = button.DisabledImage;
			if ( ! flagProvider.IsDisabledImageSpecified )
			{
				if ( null == currentImage || 0 == currentImage.Length)
				{
					button.DisabledImage = "" != themeDir 
						? string.Format( "{0}/{1}_disabled.gif", themeDir, key )
						: resolver.ResolveImageUrl( string.Format( "{0}_disabled.gif", key ) );

					imagesRequired = true;

					if ( this.mToolbar.IsAppStyling ) // app styling
					{
						string imageToWatch = button.DisabledImage;

						if ( NeedsAppRelativePrefix( imageToWatch ) )
							button.DisabledImage =  "~/" + imageToWatch;
					}
				}
			}
			else
			{
				this.dontResetButtons.Add( new DontResetRecord( button, 3 ) );
			}


			// Done with the ImageDirectory call.
			//
			imageDirectoryRequestedInsideRender = false;


			// The image property provider is not needed if none of the 4 images were changed.
			//
			if ( createBipp && ! imagesRequired )
				button.bippImpl = null;
		}

		private void InitializeDefaultImages( NavBarTheme themeInEffect, bool updateNavButtons, bool updateExtButtons )
		{
			// Only assign images to UltraWebToolbar images if the user hasn't already specified
			// other images.
			// 
			if ( ! this.IsThemeCustom( themeInEffect ) || this.mToolbar.IsAppStyling )
			{
				bool isThemeEmbeddable = false;

				string themeDir = NavBarTheme.Custom == themeInEffect
					? string.Empty
					: themeInEffect.ToString( );

				if ( this.IsThemeEmbeddable( themeInEffect ) )
				{
					// The name is cut at the first underscore to get the folder. For example,
					// "XpBlue_Embedded" gives "XpBlue".
					themeDir = themeDir.Substring( 0, themeDir.IndexOf( '_' ) );
					// Resource-backed image providers are created only when a page exists.
					isThemeEmbeddable = Page != null;
				}

				// The list is rebuilt on each pass. Entries name a button and an image slot that
				// the user set, and CleanImagesOfResourceMarker consumes them.
				this.dontResetButtons = new ArrayList( );

				if ( updateNavButtons )
				{
					this.InitializeDefaultImagesOnButton( this.mNavButtons.Start, themeDir, isThemeEmbeddable );
					this.InitializeDefaultImagesOnButton( this.mNavButtons.Rewind, themeDir, isThemeEmbeddable );
					this.InitializeDefaultImagesOnButton( this.mNavButtons.Prev, themeDir, isThemeEmbeddable );
					this.InitializeDefaultImagesOnButton( this.mNavButtons.Next, themeDir, isThemeEmbeddable );
					this.InitializeDefaultImagesOnButton( this.mNavButtons.FastForward, themeDir, isThemeEmbeddable );
					this.InitializeDefaultImagesOnButton( this.mNavButtons.End, themeDir, isThemeEmbeddable );
				}

				if ( updateExtButtons )
				{
					this.InitializeDefaultImagesOnButton( this.mExtButtons.Insert, themeDir, isThemeEmbeddable );
					this.InitializeDefaultImagesOnButton( this.mExtButtons.Delete, themeDir, isThemeEmbeddable );
					this.InitializeDefaultImagesOnButton( this.mExtButtons.Submit, themeDir, isThemeEmbeddable );
				}
			}
		}

		private void CleanImagesOfResourceMarker( UltraWebToolbar.TBarButton button, PropertyDescriptor[] imageProps )
		{
			string[] images = new string[] {
											   button.Image,
											   button.HoverImage,
											   button.SelectedImage,
											   button.DisabledImage
										   };

			for ( int i = 0; i < images.Length; i++ )
			{
				// Don't reset the button properties that the user specified.
				//
				DontResetRecord dontResetRec = new DontResetRecord( button, i );

				// A slot recorded as user-specified is skipped once and its record is removed.
				// Every other slot is reset so that defaults are not persisted.
				if ( this.dontResetButtons.Contains( dontResetRec ) )
					this.dontResetButtons.Remove( dontResetRec );
				else if ( 0 == i )
					button.ResetImage( );
				else if ( 1 == i )
					button.ResetHoverImage( );
				else if ( 2 == i )
					button.ResetSelectedImage( );
				else if ( 3 == i )
					button.ResetDisabledImage( );
			}
		}

		private void DeinitializeDefaultImages( NavBarTheme themeInEffect, bool updateNavButtons, bool updateExtButtons )
		{
            if (!IsThemeCustom(themeInEffect) || this.mToolbar.IsAppStyling)
            {
				PropertyDescriptorCollection props = TypeDescriptor.GetProperties( typeof( Infragistics.WebUI.UltraWebToolbar.TBarButton ) );

				if ( null != props )
				{
					PropertyDescriptor imagePropDesc = props["Image"];
					PropertyDescriptor hoverImagePropDesc = props["HoverImage"];
					PropertyDescriptor selectedImagePropDesc = props["SelectedImage"];
					PropertyDescriptor disabledImagePropDesc = props["DisabledImage"];

					PropertyDescriptor[] imageProps = new PropertyDescriptor[] {
																				   imagePropDesc,
																				   hoverImagePropDesc,
																				   selectedImagePropDesc,
																				   disabledImagePropDesc
																			   };

					if ( updateNavButtons )
					{
					    this.CleanImagesOfResourceMarker( this.mNavButtons.Start, imageProps );
					    this.CleanImagesOfResourceMarker( this.mNavButtons.Rewind, imageProps );
					    this.CleanImagesOfResourceMarker( this.mNavButtons.Prev, imageProps );
					    this.CleanImagesOfResourceMarker( this.mNavButtons.Next, imageProps );
					    this.CleanImagesOfResourceMarker( this.mNavButtons.FastForward, imageProps );
					    this.CleanImagesOfResourceMarker( this.mNavButtons.End, imageProps );
					}

					if ( updateExtButtons )
					{
					    this.CleanImagesOfResourceMarker( this.mExtButtons.Insert, imageProps );
					    this.CleanImagesOfResourceMarker( this.mExtButtons.Delete, imageProps );
					    this.CleanImagesOfResourceMarker( this.mExtButtons.Submit, imageProps );
					}
				}
            } 
		}

		void PreRenderNavBar2( object sender, EventArgs args )
		{
			this.EnsureChildControls();

			// This runs after view state has been saved, so the default images added here are
			// rendered but never stored in view state.
			this.InitializeDefaultImages( this.ThemeResolved, this.mNavButtons.Visible, this.mExtButtons.Visible );
		}

		void ActualRender( HtmlTextWriter output )
		{
			// Make sure child controls are created before we try to look at them.
			this.EnsureChildControls();

			// Resolve the default images when the page is being designed.
			// 
			if ( null != this.Page )
			{
				if ( null != this.Page.Site && this.Page.Site.DesignMode )
				{
					this.InitializeDefaultImages( this.ThemeResolved, this.mNavButtons.Visible, this.mExtButtons.Visible );
				}
			}

			this.AttachEmbeddedImageFilter( output );

			if (this.IsDesignMode() && this.Position == NavBarPosition.Floating)
			{
				// Get the Html from the control.
				string renderString = ((IProvideDesignTimeHtml)this.Toolbar).GetDesignTimeHtml();

				// Only characters 16 through 79 of the toolbar HTML are searched. When the marker
				// is found there, it is replaced by this control's own style.
				if ( renderString.IndexOf("z-index:1000", 16, 64) !=  -1 )
				{
					if ( this.HasAttributes )
					{
						string sTempCss = this.Attributes.CssStyle.Value;
						renderString = renderString.Replace("z-index:1000", sTempCss);
					}
				}
				double dPixel = 0.0;
				Unit element_width;
				
				// The designer width is the sum of item widths, with unset widths counted as 20
				// px. For example, nine default buttons give 180 px, or 195 px with the move
				// handle.
				foreach ( TBarButton  item in this.mToolbar.Items ) 
				{
					element_width = item.DefaultStyle.Width;

					if ( element_width.Value != 0.0)
                        dPixel = dPixel + element_width.Value;
					else
                        dPixel = dPixel + 20;
				}


				// Add room for the handle if it's movable
				if ( this.Movable )
					dPixel = dPixel + 15;

				if (renderString.IndexOf("width:1%") != -1)
					renderString = renderString.Replace("width:1%", "width:" + dPixel.ToString() + "px");

				if (renderString.IndexOf("height:1px") != -1)
					renderString = renderString.Replace("height:1px", "");

				output.Write(renderString);
			}
			else
				this.RenderChildren(output);

			this.DetachEmbeddedImageFilter( output );

			if ( null != this.Page )
			{
				if ( null != this.Page.Site && this.Page.Site.DesignMode )
				{
					// Cleanup the image properties we use for the design time support
					// so we don't save them off at design time.
					this.DeinitializeDefaultImages( this.ThemeResolved, this.mNavButtons.Visible, this.mExtButtons.Visible );			
				}
			}
		}

		protected override void Render(HtmlTextWriter output)
		{
			bool designMode = this.IsDesignMode();

			// A docked navigator bar is rendered by the grid.
			if ( this.Position == NavBarPosition.Floating || null == mGrid)
			{
				this.ActualRender( output );
			}

			if ( ! designMode )
			{			
				StringBuilder startupJSSection = new StringBuilder();

				// Grab the toolbar's client side js.
				// 
				this.Toolbar.RenderSpecificJavaScript( startupJSSection );

				startupJSSection.Append(this.RenderStartupJavaScript());
						
				string uniqueKey = string.Format(CultureInfo.InvariantCulture, "_{0}_start", this.UniqueID);

				string scriptBlock = Infragistics.WebUI.Shared.Util.ClientScript.RegisterScriptBlock(
					this, typeof(Infragistics.WebUI.WebNavBar.WebNavBar), uniqueKey, startupJSSection, true, 0 );
										

				//write the script out to the control at the designated point
				if (scriptBlock.Length > 1)
				{
					output.Write(scriptBlock);
				}

			}
		}

		#endregion Methods replacing the viewstate

		#region RenderGeneralJavaScript
		/// <summary>
		/// Creates the client-side transmission for the basic support JavaScript script
		/// element.
		/// </summary>
		/// <returns>String containing the &lt;script&gt; element.</returns>
		protected virtual string RenderGeneralJavaScript()
		{
			StringBuilder output = new StringBuilder(128);

			output.Append("\r\n<script type=\"text/javascript\" src=\"");
			output.Append(this.JavaScriptFileName);
			output.Append("\">\r\n</script>\r\n");
			output.Append(newLine);

			//return a copy of the string
			return output.ToString();
		}
		#endregion RenderGeneralJavaScript

		#region RenderInitScriptArguments
		private void RenderInitScriptArguments( StringBuilder s )
		{
			s.Append( "'" ).Append( ClientID ).Append( "'," );
			s.Append( "'" ).Append( this.mToolbar.ClientID ).Append( "'," );
			s.Append( "'" ).Append( this.mToolbar.UniqueID ).Append( "'," );


			// ==================================================================
			s.Append( "[\"" ).Append( this.UniqueID ).Append( "\",\"" );
				// Rendering grid id.
				if( null != mGrid )
				{
					// Translate the separators so the id matches the client id of the grid.
					string gridId = ((System.Web.UI.Control)mGrid).UniqueID;
					// Separators are replaced to form the client ID of the grid. For example,
					// "ctl00$Grid1" becomes "ctl00xGrid1".
					gridId = gridId.Replace(":", "x").Replace("_", "x").Replace("$", "x");

					s.Append( gridId );
				}
				s.Append( "\"," )
				.Append( selectedRowIndex != -1 ? "true" : "false" )
				.Append( ",\"" )
				.Append( this.InsertRowLocationDefault.ToString().ToLower() )
				.Append( '"'  )
			    .Append( ']' );

            // ==================================================================
			s.Append( ','  );

			ClientSideEvents ce = this.ClientSideEvents;
			s.Append("["); 

			// The order of these handler names is positional and must match what the client-side
			// initializer expects.
			s.Append("\"")
				.Append( ce.AfterDeleteRow )
				.Append("\",\"")
				.Append( ce.AfterInsertRow )
				.Append("\",\"")
				.Append( ce.AfterMoveBackward )
				.Append("\",\"")
				.Append( ce.AfterMoveForward )
				.Append("\",\"")
				.Append( ce.AfterMoveNext )
				.Append("\",\"")
				.Append( ce.AfterMovePrev )
				.Append("\",\"")
				.Append( ce.AfterMoveToEnd )
				.Append("\",\"")
				.Append( ce.AfterMoveToStart )
				.Append("\",\"")
				.Append( ce.BeforeDeleteRow ) 
				.Append("\",\"")
				.Append( ce.BeforeInsertRow )
				.Append("\",\"")
				.Append( ce.BeforeMoveBackward )
				.Append("\",\"")
				.Append( ce.BeforeMoveForward ) 
				.Append("\",\"")
				.Append( ce.BeforeMoveNext )
				.Append("\",\"")
				.Append( ce.BeforeMovePrev )
				.Append("\",\"")
				.Append( ce.BeforeMoveToEnd )
				.Append("\",\"")
				.Append( ce.BeforeMoveToStart )
				.Append("\",\"")
				.Append( ce.Click ) 
				.Append("\",\"")
				.Append( ce.Initialize )
				.Append("\",\"")
				.Append( ce.MouseOver )
				.Append("\",\"")
				.Append( ce.MouseOut )
				.Append("\"" );
			s.Append(  ']' ).Append( ',');

			// ==================================================================
			this.mToolbar.RenderInitScriptItems( s, ',' );
			this.mToolbar.RenderInitScriptProps( s, ',' );
			// The last group ends with '\0', which is passed as its separator in place of the ','
			// used between the other groups.
			this.mToolbar.RenderInitScriptEvents( s, '\0' );
		}
		#endregion // RenderInitScriptArguments

		#region RenderStartupJavaScript

		/// <summary>
		/// Creates the startup javascript fragment.
		/// </summary>
		/// <returns>String containing the javascript snippet.</returns>
		protected virtual string RenderStartupJavaScript()
		{
			StringBuilder innertext = new StringBuilder(128);

			// Create a singular instance of the control
			if( null != this.mToolbar)
			{
				if ( !this.mToolbar.IsOverriden) 
				{
					this.mToolbar.IsOverriden = true;
				}
						
				// Now, instantiate a NavBar
				string localClientID = this.ClientID;
				innertext.Append("\r\n\tvar o");
				innertext.Append(localClientID);
				innertext.Append("=new igwnb_initialize(");

                this.RenderInitScriptArguments( innertext );

				innertext.Append(");\r\n");

				// Track the mouse so that the toolbar can be moved.
				if (this.mToolbar.Movable)
				{
					innertext.Append(string.Format(
						"\tig_shared.addEventListener(document, \"mousemove\", igtbar_moveMe, true);",
						this.mToolbar.ClientID));
					innertext.Append("\r\n");
				}
			}

			return innertext.ToString();
		}
		#endregion RenderStartupJavaScript

		#region Section508Compliant
		/// <summary>
		/// Determines whether the toolbars are Section-508 compliant or not. Section 508
		/// is set of accessibility guidelines outlined by the government. If this 
		/// property is set to true, this object will explicitly include markup to 
		/// make this toolbar more accessible.
		/// </summary>
		[DefaultValue(false),
		LocalizedCategory("LC_Behavior"),
		LocalizedDescription("LD_WebNavBar_P_Section508Compliant")
		]
		public bool Section508Compliant
		{
			get
			{
				// Since this is a serverside only property, we don't need to instantiate the toolbar.
				//
				if ( null == this.mToolbar )
					return false;

				return this.mToolbar.Section508Compliant;
			}

			set
			{
				// Since this is a serverside only property, we don't need to instantiate the toolbar.
				//
				if ( null != this.mToolbar )
					this.mToolbar.Section508Compliant = value;
			}
		}
		#endregion Section508Compliant


		#region IProvideStyleSheet Interface Members

		[ Browsable( false ) ]
		[ EditorBrowsable(EditorBrowsableState.Never) ]
		string Infragistics.WebUI.Shared.IProvideStyleSheet.StyleSheetFileName 
		{
			get
			{
				return this.GetStyleSheetFileName();
			}
			set
			{
				SetStyleSheetFileName( value );
			}
		}

		[ Browsable( false ) ]
		[ EditorBrowsable(EditorBrowsableState.Never) ]
		string Infragistics.WebUI.Shared.IProvideStyleSheet.StyleSheetDirectory 
		{
			get
			{
				// Ensure that the control hierarchy is created.
				this.EnsureChildControls();

				return ((Infragistics.WebUI.Shared.IProvideStyleSheet)this.mToolbar).StyleSheetDirectory;
			}
			set
			{
				// The style sheet directory always comes from the inner toolbar and cannot be set
				// here.
				throw new NotSupportedException();
			}
		}

		[ DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
		[ Browsable( false ) ]
		[ EditorBrowsable(EditorBrowsableState.Never) ]
		Infragistics.WebUI.Shared.ParsedStyleCollection Infragistics.WebUI.Shared.IProvideStyleSheet.ParsedStyles
		{
			get
			{
				// Ensure that the control hierarchy is created.
				this.EnsureChildControls();

				return ((Infragistics.WebUI.Shared.IProvideStyleSheet)this.mToolbar).ParsedStyles;
			}
			set
			{
				// Ensure that the control hierarchy is created.
				this.EnsureChildControls();
				((Infragistics.WebUI.Shared.IProvideStyleSheet)this.mToolbar).ParsedStyles = value;
			}
		}

		[ EditorBrowsable(EditorBrowsableState.Never) ]
		string Infragistics.WebUI.Shared.IProvideStyleSheet.GetResourceCssInternal( string cssStyleSheetName )
		{
			// Ensure that the control hierarchy is created.
			this.EnsureChildControls();

			return ((Infragistics.WebUI.Shared.IProvideStyleSheet)this.mToolbar).GetResourceCssInternal( cssStyleSheetName );
		}

		#endregion

		#region App Styling

		/// <summary>
		/// Specifies whether this control should explicitly enable the app styling support. 
		/// </summary>
		[DefaultValue( Infragistics.WebUI.Shared.DefaultableBoolean.Default )]
		[ DesignerSerializationVisibility( DesignerSerializationVisibility.Visible ) ]
		[ PersistenceMode( PersistenceMode.Attribute ) ]
		[ LocalizedDescription( "LD_WebNavBar_P_EnableAppStyling" ) ]
		[ LocalizedCategory("LC_AppStyling") ]
		public Infragistics.WebUI.Shared.DefaultableBoolean EnableAppStyling 
		{
			get
			{
				this.EnsureChildControls();
				return this.Toolbar.EnableAppStyling;
			}
			set
			{
				this.EnsureChildControls();
				this.Toolbar.EnableAppStyling = value;
			}
		}
		
		/// <summary>
		/// Returns/sets the CSS style sheet set name that will be used for the styles of this control.
		/// </summary>
		[EditorAttribute("Infragistics.WebUI.Design.StyleSetNameEditor, Fensarix.WebUI.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(UITypeEditor))]
		[DefaultValue( "" )]
		[ LocalizedDescription( "LD_WebNavBar_P_StyleSetName" ) ]
		[  LocalizedCategory("LC_AppStyling")   ]
		public string StyleSetName 
		{
			get	
			{
				this.EnsureChildControls( );
				return this.Toolbar.StyleSetName;
			}
			set
			{
				this.EnsureChildControls( );
				this.Toolbar.StyleSetName = value;
			}
		}
		
		/// <summary>
		/// Sets/returns the relative path to the CSS style set folder that contains all
		/// the style sets. Usually you would set this to the folder that includes folders
		/// for all style sets, for example if you created a folder called "MyCSSFiles"
		/// in the root of the web project that includes folders for all different style
		/// sets, you would set this to "~/MyCSSFiles" and then set the StyleSetName
		/// property to one of the folders in the "MyCSSFiles" folder, for example if you
		/// have a folder called "TypicalStyle" in the "MyCSSFiles" folder and it contains
		/// the style sheet and images for the style, then you would set the StyleSetName
        /// property to "TypicalStyle".
		/// </summary>
		[ LocalizedDescription( "LD_WebNavBar_P_StyleSetPath" ) ]
		[ LocalizedCategory("LC_AppStyling") ]
		[ DefaultValue( "" ) ]
		public string StyleSetPath 
		{
			get
			{
				this.EnsureChildControls( );
				return this.Toolbar.StyleSetPath;
			}
			set
			{
				this.EnsureChildControls();
				this.Toolbar.StyleSetPath = value;
			}
		}

		

		#region Implementation of IProvideAppStyling


		string Infragistics.WebUI.Shared.IProvideAppStyling.StylePrefix
		{
			get
			{
				return StylePrefixStr;
			}
			set
			{
				throw new NotSupportedException ( );
			}
		}

		[ EditorBrowsable(EditorBrowsableState.Never) ]
		void IProvideAppStyling.DesignRefresh( bool enableAppStyling, string styleSetName, string styleSetPath )
		{
			// Ensure that the control hierarchy is created.
			this.EnsureChildControls();

			((Infragistics.WebUI.Shared.IProvideAppStyling)this.Toolbar).DesignRefresh( 
				enableAppStyling, styleSetName, styleSetPath );
		}

		[ EditorBrowsable(EditorBrowsableState.Never) ]
		string Infragistics.WebUI.Shared.IProvideAppStyling.ResolveImageUrl( string url )
		{
			// Ensure that the control hierarchy is created.
			this.EnsureChildControls();

			return ((Infragistics.WebUI.Shared.IProvideAppStyling)this.Toolbar).ResolveImageUrl( url );
		}

		[ EditorBrowsable(EditorBrowsableState.Never) ]
		[ Browsable( false ) ]
		[ DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
		string Infragistics.WebUI.Shared.IProvideAppStyling.StyleSetPathResolved
		{
			get
			{
				// Ensure that the control hierarchy is created.
				this.EnsureChildControls( );

				return (( Infragistics.WebUI.Shared.IProvideAppStyling ) this.Toolbar).StyleSetPathResolved;
			}
		}

		[ EditorBrowsable(EditorBrowsableState.Never) ]
		void Infragistics.WebUI.Shared.IProvideAppStyling.InitializeStyles( )
		{
			// Ensure that the control hierarchy is created.
			this.EnsureChildControls( );

			((Infragistics.WebUI.Shared.IProvideAppStyling)this.Toolbar).InitializeStyles( );
		}


		#endregion


		[ DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
		[ Browsable( false ) ]
		[ EditorBrowsable(EditorBrowsableState.Never) ]
		Infragistics.WebUI.Shared.ParsedStyleCollection Infragistics.WebUI.Shared.IProvideAppStyling.ParsedStyles
		{
			get
			{
				// Ensure that the control hierarchy is created.
				this.EnsureChildControls();

				return ((Infragistics.WebUI.Shared.IProvideAppStyling)this.Toolbar).ParsedStyles;
			}
			set
			{
				// Ensure that the control hierarchy is created.
				this.EnsureChildControls();

				((Infragistics.WebUI.Shared.IProvideAppStyling)this.Toolbar).ParsedStyles = value;
			}
		}

		[ DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden) ]
		[ Browsable( false ) ]
		[ EditorBrowsable(EditorBrowsableState.Never) ]
		string Infragistics.WebUI.Shared.IProvideAppStyling.StyleSheetFileName
		{
			get
			{
				return this.GetStyleSheetFileName();
			}
			set
			{
				SetStyleSheetFileName( value );
			}
		}

		private string GetStyleSheetFileName( )
		{
			// Ensure that the control hierarchy is created.
			this.EnsureChildControls();

			string ssfn = ((Infragistics.WebUI.Shared.IProvideStyleSheet)this.Toolbar).StyleSheetFileName;

			if ( null != ssfn )
				ssfn = ssfn.Replace( "ig_toolbar.css", "ig_navbar.css" );

			return ssfn;
		}

		private void SetStyleSheetFileName( string ssfn )
		{
			throw new NotSupportedException( );
		}

		#endregion

		static char[] cacheSeparators = { '#', ':' };
		
		// Folder to get images from when the theme is set to Corporate Silver.
		// 
		internal static string defaultThemeFolder = NavBarTheme.CorporateSilver.ToString( );
		
		// Style prefix used for the styles of the control.
		//
		private static string StylePrefixStr = "ignb_";
    }
}
