/*
 * Holds the client-side event handler settings of a WebDataTree as string properties. Each setting
 * is kept in the inherited property store under a fixed integer ID. The ID constants and the name
 * array run in the same order, so the event with ID n has its name at array position n minus 3.
 * Both constructor bodies pass that array to AddNames. Each public property is only a
 * GetProperty/SetProperty pair keyed by its ID and decorated for the designer. PostBackAction maps
 * an event ID to the owning tree's AutoPostBackFlags for nine events, and answers Off for every
 * other event or when there is no owner.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using Infragistics.Web.UI;
using Infragistics.Web.UI.NavigationControls;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.Framework.Design;

namespace Infragistics.Web.UI.NavigationControls
{
	#region DataTreeClientEvents

	/// <summary>
	/// The collection of client side events for a WebDataTree	
	/// </summary>
	public class DataTreeClientEvents : ClientEventsBase
	{
		#region Members

		/// <summary>
		/// Event IDs start at 3 and rise by one per event. The first ten are written as literals
		/// and the rest are chained from the one before, which gives NodeClickID 6,
		/// SelectionChangedID 21, NodeDroppedID 30 and NodeRemovedID 44. Each ID is the key passed
		/// to GetProperty and SetProperty and the value PostBackAction compares against, so two
		/// events must never share a number.
		/// </summary>
		const int KeyDownID = 3;
		const int KeyPressID = 4;
		const int KeyUpID = 5;
		const int NodeClickID = 6;
		const int NodeCollapsedID = 7;
		const int NodeCollapsingID = 8;
		const int NodeExpandedID = 9;
		const int NodeExpandingID = 10;
		const int NodeHoveredID = 11;
		const int NodeUnhoveredID = 12;
		/// <summary>
		/// From here on, each ID is the previous one plus one. Inserting a constant into the chain
		/// therefore renumbers every later event, and the name array below needs the new name at
		/// the matching position so names and IDs stay aligned.
		/// </summary>
		const int NodePopulatedID = NodeUnhoveredID + 1;
		const int NodePopulatingID = NodePopulatedID + 1;
		const int NodeEditingEnteredID = NodePopulatingID + 1;
		const int NodeEditingEnteringID = NodeEditingEnteredID + 1;
		const int NodeEditingExitedID = NodeEditingEnteringID + 1;
		const int NodeEditingExitingID = NodeEditingExitedID + 1;
		const int NodeEditingTextChangedID = NodeEditingExitingID + 1;
		const int NodeEditingTextChangingID = NodeEditingTextChangedID + 1;
		const int SelectionChangedID = NodeEditingTextChangingID + 1;
		const int SelectionChangingID = SelectionChangedID + 1;
		const int DragStartID = SelectionChangingID + 1;
		const int DragEnterID = DragStartID + 1;
		const int DragMoveID = DragEnterID + 1;
		const int DragLeaveID = DragMoveID + 1;
		const int DragEndID = DragLeaveID + 1;
        const int DragCancelID = DragEndID + 1;
		const int NodeDroppingID = DragCancelID + 1;
		const int NodeDroppedID = NodeDroppingID + 1;		
		const int ActivationChangedID = NodeDroppedID + 1;
		const int ActivationChangingID = ActivationChangedID + 1;		
		const int CheckBoxSelectionChangedID = ActivationChangingID + 1;
		const int NodeCheckingID = CheckBoxSelectionChangedID + 1;
		const int DataBindingID = NodeCheckingID + 1;
		const int DataBoundID = DataBindingID + 1;
		const int NodeRenderingID = DataBoundID + 1;
		const int NodeRenderedID = NodeRenderingID + 1;
		const int NodeCollectionRenderingID = NodeRenderedID + 1;
		const int NodeCollectionRenderedID = NodeCollectionRenderingID + 1;
		const int NodeAddingID = NodeCollectionRenderedID + 1;
		const int NodeAddedID = NodeAddingID + 1;
		const int NodeRemovingID = NodeAddedID + 1;
		const int NodeRemovedID = NodeRemovingID + 1;
		

		/// <summary>
		/// Counts the events declared in this class: 44 + 1 - 3 = 42, which matches the 42 entries
		/// of the name array that follows.
		/// </summary>
		const int NumberOfPropertiesLocal = NodeRemovedID + 1 - KeyDownID;
		/// <summary>
		/// Event names in ID order: position 0 is KeyDown (ID 3), position 3 is NodeClick (ID 6),
		/// and position 41 is NodeRemoved (ID 44). The array is static, so every instance shares
		/// it, and both constructors hand it to AddNames.
		/// </summary>
		private static string[] _namesLocal	= new string[] { 
			"KeyDown","KeyPress","KeyUp","NodeClick","NodeCollapsed",
			"NodeCollapsing","NodeExpanded","NodeExpanding","NodeHovered","NodeUnhovered",
			"NodePopulated","NodePopulating","NodeEditingEntered","NodeEditingEntering","NodeEditingExited",
			"NodeEditingExiting","NodeEditingTextChanged","NodeEditingTextChanging","SelectionChanged",
			"SelectionChanging","DragStart","DragEnter","DragMove", "DragLeave","DragEnd", "DragCancel","NodeDropping","NodeDropped", "ActivationChanged",
			"ActivationChanging", "CheckBoxSelectionChanged", "NodeChecking","DataBinding",
			"DataBound","NodeRendering","NodeRendered","NodeCollectionRendering","NodeCollectionRendered",
			"NodeAdding", "NodeAdded", "NodeRemoving", "NodeRemoved"
		};

		/// <summary>
		/// The number of properties in this collection
		/// </summary>
		protected const int NumberOfProperties = NodeRemovedID + 1;

		/// <summary>
		/// Owning tree, set only by the two-argument constructor. It stays null after the
		/// parameterless constructor, and PostBackAction then returns Off for every event.
		/// </summary>
		private WebDataTree _dataTree;
		#endregion //Members	

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="DataTreeClientEvents"/> class.
		/// </summary>
		public DataTreeClientEvents() : base( null, false )
		{
			// Registers the 42 event names with the base class. No owner is kept here, so an
			// instance built this way never reports a postback flag.
			this.AddNames( _namesLocal );
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataTreeClientEvents"/> class.
		/// </summary>
		/// <param name="owner">WebDataTree owner</param>
		/// <param name="trackViewState">Whether we should track viewstate</param>
		public DataTreeClientEvents( WebDataTree owner, bool trackViewState ) : base( owner, trackViewState )
		{
			// Registers the event names before the owner is stored; the base constructor has
			// already received the same owner and the viewstate tracking choice.
			this.AddNames( _namesLocal );
			// Kept so PostBackAction can read the tree's AutoPostBackFlags. Passing null here
			// leaves the instance behaving like one built with the parameterless constructor.
			_dataTree = owner;
		}

		#endregion Constructor
		
		#region Public Properties
		/// <summary>
		/// Gets or sets the client side KeyDown event. 
        /// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_KeyDown")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string KeyDown
		{
			// Stores the handler string under ID 3, the first event of this class. The attributes
			// give the designer an empty default and describe the client handler as taking the
			// WebDataTree sender and DataTreeNodeEventArgs. KeyDown has no postback mapping, so
			// PostBackAction answers Off for it.
			get{ return this.GetProperty( KeyDownID ); }
			set{ this.SetProperty( KeyDownID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side KeyPress event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_KeyPress")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string KeyPress
		{
			// Stores the handler string under ID 4, between KeyDown and KeyUp. It declares the
			// same sender and DataTreeNodeEventArgs as the other key events and is never given a
			// postback flag.
			get{ return this.GetProperty( KeyPressID ); }
			set{ this.SetProperty( KeyPressID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side KeyUp event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_KeyUp")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string KeyUp
		{
			// Stores the handler string under ID 5, the last of the three key events.
			// PostBackAction does not test this ID and returns Off for it.
			get{ return this.GetProperty( KeyUpID ); }
			set{ this.SetProperty( KeyUpID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeClick event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodeClick")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeClick
		{
			// Stores the handler string under ID 6. NodeClick is one of the nine events
			// PostBackAction maps, so with an owner present its postback action comes from
			// AutoPostBackFlags.NodeClick.
			get{ return this.GetProperty( NodeClickID ); }
			set{ this.SetProperty( NodeClickID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeCollapsed event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodeCollapsed")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeCollapsed
		{
			// Stores the handler string under ID 7. This is a mapped event: PostBackAction returns
			// the owner's AutoPostBackFlags.NodeCollapsed for it.
			get{ return this.GetProperty( NodeCollapsedID ); }
			set{ this.SetProperty( NodeCollapsedID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeCollapsing event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodeCollapsing")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeCollapsing
		{
			// Stores the handler string under ID 8. Unlike NodeCollapsed at ID 7, this event has
			// no branch in PostBackAction, so it always yields Off.
			get{ return this.GetProperty( NodeCollapsingID ); }
			set{ this.SetProperty( NodeCollapsingID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeExpanded event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodeExpanded")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeExpanded
		{
			// Stores the handler string under ID 9. PostBackAction maps this ID to the owner's
			// AutoPostBackFlags.NodeExpanded.
			get{ return this.GetProperty( NodeExpandedID ); }
			set{ this.SetProperty( NodeExpandedID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeExpanding event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodeExpanding")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeExpanding
		{
			// Stores the handler string under ID 10. It has no postback mapping, matching
			// NodeCollapsing rather than NodeExpanded.
			get{ return this.GetProperty( NodeExpandingID ); }
			set{ this.SetProperty( NodeExpandingID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeHovered event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodeHovered")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeHovered
		{
			// Stores the handler string under ID 11 and declares DataTreeNodeEventArgs for the
			// client handler. It has no postback mapping.
			get{ return this.GetProperty( NodeHoveredID ); }
			set{ this.SetProperty( NodeHoveredID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeUnhovered event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodeUnhovered")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeUnhovered
		{
			// Stores the handler string under ID 12, the last ID written as a literal. Every later
			// ID is derived from this one by adding one.
			get{ return this.GetProperty( NodeUnhoveredID ); }
			set{ this.SetProperty( NodeUnhoveredID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodePopulated event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodePopulated")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodePopulated
		{
			// Stores the handler string under ID 13 (NodeUnhoveredID + 1), the first chained ID.
			// It has no postback mapping.
			get{ return this.GetProperty( NodePopulatedID ); }
			set{ this.SetProperty( NodePopulatedID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodePopulating event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodePopulating")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodePopulating
		{
			// Stores the handler string under ID 14. It has no postback mapping.
			get{ return this.GetProperty( NodePopulatingID ); }
			set{ this.SetProperty( NodePopulatingID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeEditingEntered event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodeEditingEntered")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.NodeEditingEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeEditingEntered
		{
			// Stores the handler string under ID 15. The client handler is declared with
			// NodeEditingEventArgs rather than DataTreeNodeEventArgs.
			get{ return this.GetProperty( NodeEditingEnteredID ); }
			set{ this.SetProperty( NodeEditingEnteredID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeEditingEntering event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodeEditingEntering")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.CancelNodeEditingEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeEditingEntering
		{
			// Stores the handler string under ID 16. It declares CancelNodeEditingEventArgs, while
			// the matching Entered event at ID 15 declares the plain NodeEditingEventArgs.
			get{ return this.GetProperty( NodeEditingEnteringID ); }
			set{ this.SetProperty( NodeEditingEnteringID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeEditingExited event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodeEditingExited")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.NodeEditingEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeEditingExited
		{
			// Stores the handler string under ID 17 and declares NodeEditingEventArgs, like
			// NodeEditingEntered. It has no postback mapping.
			get{ return this.GetProperty( NodeEditingExitedID ); }
			set{ this.SetProperty( NodeEditingExitedID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeEditingExiting event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodeEditingExiting")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.CancelNodeEditingEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeEditingExiting
		{
			// Stores the handler string under ID 18 and declares CancelNodeEditingEventArgs, like
			// NodeEditingEntering.
			get{ return this.GetProperty( NodeEditingExitingID ); }
			set{ this.SetProperty( NodeEditingExitingID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeEditingTextChanged event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodeEditingTextChanged")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.TextChangeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeEditingTextChanged
		{
			// Stores the handler string under ID 19 and declares TextChangeEventArgs. This is a
			// mapped event: PostBackAction returns AutoPostBackFlags.NodeEditingTextChanged for
			// it.
			get{ return this.GetProperty( NodeEditingTextChangedID ); }
			set{ this.SetProperty( NodeEditingTextChangedID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeEditingTextChanging event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodeEditingTextChanging")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.TextChangeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeEditingTextChanging
		{
			// Stores the handler string under ID 20 and declares the same TextChangeEventArgs.
			// There is no postback branch for this ID.
			get{ return this.GetProperty( NodeEditingTextChangingID ); }
			set{ this.SetProperty( NodeEditingTextChangingID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side SelectionChanged event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_SelectionChanged")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeSelectionEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string SelectionChanged
		{
			// Stores the handler string under ID 21 and declares DataTreeSelectionEventArgs.
			// PostBackAction maps ID 21 to AutoPostBackFlags.SelectionChanged.
			get{ return this.GetProperty( SelectionChangedID ); }
			set{ this.SetProperty( SelectionChangedID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side SelectionChanging event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_SelectionChanging")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeSelectionEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string SelectionChanging
		{
			// Stores the handler string under ID 22 with the same argument type as
			// SelectionChanged. It falls through to Off in PostBackAction.
			get{ return this.GetProperty( SelectionChangingID ); }
			set{ this.SetProperty( SelectionChangingID, value ); }
		}	
		/// <summary>
		/// Gets or sets the client side CheckBoxSelectionChanged event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_CheckBoxSelectionChanged")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeCheckBoxSelectionEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string CheckBoxSelectionChanged
		{
			// Stores the handler string under ID 33, even though the property appears here between
			// IDs 22 and 23; only the ID constant decides the slot. This is a mapped event,
			// returning AutoPostBackFlags.CheckBoxSelectionChanged, and its client handler takes
			// DataTreeCheckBoxSelectionEventArgs.
			get{ return this.GetProperty( CheckBoxSelectionChangedID ); }
			set{ this.SetProperty( CheckBoxSelectionChangedID, value ); }
		}	
		/// <summary>
		/// Gets or sets the client side NodeChecking event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodeChecking")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeChecking
		{
			// Stores the handler string under ID 34, the slot right after
			// CheckBoxSelectionChanged. It has no postback mapping.
			get{ return this.GetProperty( NodeCheckingID ); }
			set{ this.SetProperty( NodeCheckingID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side DragStart event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_DragStart")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "DataTreeDragMoveEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string DragStart
		{
			// Stores the handler string under ID 23, the first of the drag events. Its argument
			// type is given without a namespace prefix, as the attribute lists it.
			get{ return this.GetProperty( DragStartID ); }
			set{ this.SetProperty( DragStartID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side DragMove event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_DragOver")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "DataTreeDragMoveEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string DragMove
		{
			// Stores the handler string under ID 25. It is declared before DragEnter (ID 24) in
			// this file, which has no effect on storage.
			get{ return this.GetProperty( DragMoveID ); }
			set{ this.SetProperty( DragMoveID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side DragEnter event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_DragEnter")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "DataTreeDragDropEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string DragEnter
		{
			// Stores the handler string under ID 24 and declares DataTreeDragDropEventArgs, as do
			// the remaining drag events.
			get{ return this.GetProperty( DragEnterID ); }
			set{ this.SetProperty( DragEnterID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side DragLeave event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_DragLeave")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "DataTreeDragDropEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string DragLeave
		{
			// Stores the handler string under ID 26. It has no postback mapping.
			get{ return this.GetProperty( DragLeaveID ); }
			set{ this.SetProperty( DragLeaveID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side DragEnd event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_DragEnd")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "DataTreeDragDropEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string DragEnd
		{
			// Stores the handler string under ID 27. It has no postback mapping.
			get{ return this.GetProperty( DragEndID ); }
			set{ this.SetProperty( DragEndID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side DragCancel event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_DragCancel")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "DataTreeDragDropEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string DragCancel
		{
			// Stores the handler string under ID 28, the last drag event before the drop pair.
			get{ return this.GetProperty( DragCancelID ); }
			set{ this.SetProperty( DragCancelID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeDropped event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_DragDroped")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "DataTreeDragDropEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeDropped
		{
			// Stores the handler string under ID 30. This is a mapped event: PostBackAction
			// returns the owner's AutoPostBackFlags.NodeDropped for it.
			get{ return this.GetProperty( NodeDroppedID ); }
			set{ this.SetProperty( NodeDroppedID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeDropping event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_DragDroping")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "DataTreeDragDropEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeDropping
		{
			// Stores the handler string under ID 29, one below NodeDropped. It has no postback
			// branch.
			get{ return this.GetProperty( NodeDroppingID ); }
			set{ this.SetProperty( NodeDroppingID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side ActivationChanged event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_ActivationChanged")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeActivationEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string ActivationChanged
		{
			// Stores the handler string under ID 31 and declares DataTreeActivationEventArgs. It
			// has no postback mapping.
			get{ return this.GetProperty( ActivationChangedID ); }
			set{ this.SetProperty( ActivationChangedID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side ActivationChanging event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_ActivationChanging")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeActivationEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string ActivationChanging
		{
			// Stores the handler string under ID 32 with the same argument type as
			// ActivationChanged.
			get{ return this.GetProperty( ActivationChangingID ); }
			set{ this.SetProperty( ActivationChangingID, value ); }
		}
		/// <summary>
		/// Gets or sets the client side DataBinding event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_DataBinding")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeRangeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string DataBinding
		{
			// Stores the handler string under ID 35 and declares DataTreeNodeRangeEventArgs, which
			// suits an event covering a range of nodes rather than one node.
			get{ return this.GetProperty( DataBindingID ); }
			set{ this.SetProperty( DataBindingID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side DataBound event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_DataBound")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeRangeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string DataBound
		{
			// Stores the handler string under ID 36 and declares DataTreeNodeRangeEventArgs,
			// paired with DataBinding at ID 35.
			get{ return this.GetProperty( DataBoundID ); }
			set{ this.SetProperty( DataBoundID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeRendering event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodeRendering")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeRendering
		{
			// Stores the handler string under ID 37, with per-node DataTreeNodeEventArgs.
			get{ return this.GetProperty( NodeRenderingID ); }
			set{ this.SetProperty( NodeRenderingID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeRendered event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodeRendered")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeRendered
		{
			// Stores the handler string under ID 38, paired with NodeRendering at ID 37.
			get{ return this.GetProperty( NodeRenderedID ); }
			set{ this.SetProperty( NodeRenderedID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeCollectionRendering event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodeCollectionRendering")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeRangeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeCollectionRendering
		{
			// Stores the handler string under ID 39 and declares range arguments, like the data
			// binding events.
			get{ return this.GetProperty( NodeCollectionRenderingID ); }
			set{ this.SetProperty( NodeCollectionRenderingID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeCollectionRendered event. 
		/// </summary>
		[DefaultValue("")] 
		[NotifyParentProperty(true)]
		[LocalizedDescription("LD_DT_CE_NodeCollectionRendered")] 
		[ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeRangeEventArgs")]
		[SwitchToDesignView(true)]
		[System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
		public string NodeCollectionRendered
		{
			// Stores the handler string under ID 40, paired with NodeCollectionRendering.
			get{ return this.GetProperty( NodeCollectionRenderedID ); }
			set{ this.SetProperty( NodeCollectionRenderedID, value ); }
		}	
				
		/// <summary>
		/// Gets or sets the client side NodeAdding event. 
        /// </summary>
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_DT_CE_NodeAdding")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs")]
        [SwitchToDesignView(true)]
        [System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        public string NodeAdding
        {
            // Stores the handler string under ID 41. It has no postback mapping, unlike NodeAdded.
            get { return this.GetProperty(NodeAddingID); }
            set { this.SetProperty(NodeAddingID, value); }
        }

        /// <summary>
        /// Gets or sets the client side NodeAdded event. 
        /// </summary>
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_DT_CE_NodeAdded")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs")]
        [SwitchToDesignView(true)]
        [System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        public string NodeAdded
        {
            // Stores the handler string under ID 42. PostBackAction maps this ID to
            // AutoPostBackFlags.NodeAdded.
            get { return this.GetProperty(NodeAddedID); }
            set { this.SetProperty(NodeAddedID, value); }
        }

        /// <summary>
        /// Gets or sets the client side NodeRemoving event. 
        /// </summary>
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_DT_CE_NodeRemoving")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs")]
        [SwitchToDesignView(true)]
        [System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        public string NodeRemoving
        {
            // Stores the handler string under ID 43. It has no postback branch.
            get { return this.GetProperty(NodeRemovingID); }
            set { this.SetProperty(NodeRemovingID, value); }
        }

        /// <summary>
        /// Gets or sets the client side NodeRemoved event. 
        /// </summary>
        [DefaultValue("")]
        [NotifyParentProperty(true)]
        [LocalizedDescription("LD_DT_CE_NodeRemoved")]
        [ClientSideEventArguments("sender", "Infragistics.Web.UI.WebDataTree", "eventArgs", "Infragistics.Web.UI.DataTreeNodeEventArgs")]
        [SwitchToDesignView(true)]
        [System.ComponentModel.Editor("Infragistics.Web.UI.Design.ClientSideEventEditor, Fensarix.Web.Design.v11.1, Version=11.1.20111.1006, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb", typeof(System.Drawing.Design.UITypeEditor))]
        public string NodeRemoved
        {
            // Stores the handler string under ID 44, the highest ID, which is why
            // NumberOfProperties is 45. This is a mapped event, returning
            // AutoPostBackFlags.NodeRemoved.
            get { return this.GetProperty(NodeRemovedID); }
            set { this.SetProperty(NodeRemovedID, value); }
        }

        #endregion //Public Properties
        
        #region Base class overrides
		#region PostBackAction
		/// <summary>
		/// Returns the postback action for the event whose ID is passed, using the same constants
		/// as the properties. For NodeClick, NodeEditingTextChanged, SelectionChanged,
		/// CheckBoxSelectionChanged, NodeExpanded, NodeCollapsed, NodeAdded, NodeRemoved and
		/// NodeDropped it returns the matching member of the owner's AutoPostBackFlags. For
		/// example, 21 yields AutoPostBackFlags.SelectionChanged, while 22 for SelectionChanging
		/// reaches Off.
		/// </summary>
		protected override AutoPostBackFlag PostBackAction( int indexOfClientEventName )
		{
			// Without an owner none of the nine flags can be read, so every ID skips the chain and
			// gets Off. This is the case for any instance made with the parameterless constructor.
			if ( _dataTree != null )
			{
				// Each test checks one ID and the first match returns. Because the IDs are
				// distinct, reordering these tests does not change the result. An event that needs
				// postback support needs its own branch here, reading a member of
				// AutoPostBackFlags.
				if ( indexOfClientEventName == NodeClickID )
					return _dataTree.AutoPostBackFlags.NodeClick;
				else if ( indexOfClientEventName == NodeEditingTextChangedID )
					return _dataTree.AutoPostBackFlags.NodeEditingTextChanged;
				else if ( indexOfClientEventName == SelectionChangedID )
					return _dataTree.AutoPostBackFlags.SelectionChanged;
				else if ( indexOfClientEventName == CheckBoxSelectionChangedID )
					return _dataTree.AutoPostBackFlags.CheckBoxSelectionChanged;
				else if ( indexOfClientEventName == NodeExpandedID )
					return _dataTree.AutoPostBackFlags.NodeExpanded;
				else if ( indexOfClientEventName == NodeCollapsedID )
					return _dataTree.AutoPostBackFlags.NodeCollapsed;
				else if ( indexOfClientEventName == NodeAddedID )
					return _dataTree.AutoPostBackFlags.NodeAdded;
				else if ( indexOfClientEventName == NodeRemovedID )
					return _dataTree.AutoPostBackFlags.NodeRemoved;
				else if ( indexOfClientEventName == NodeDroppedID )
					return _dataTree.AutoPostBackFlags.NodeDropped;
			}

			// Most events do not have an autopostback flag.
			return AutoPostBackFlag.Off;
		}
		#endregion //PostBackAction		
		#endregion //Base class overrides		
	}

	#endregion //DataTreeClientEvents
}
