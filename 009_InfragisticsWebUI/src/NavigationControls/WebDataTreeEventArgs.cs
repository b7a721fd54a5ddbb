using System;
using System.Collections.Generic;

namespace Infragistics.Web.UI.NavigationControls
{
#region DataTreeNodeEventArgs

	/// <summary>
	/// Generic event argument that contains the node information passed when events are raised.
	/// </summary>
	public class DataTreeNodeEventArgs: EventArgs
	{
		/// <summary>
		/// The node is stored as given, so null is accepted.
		/// </summary>
		private DataTreeNode _node;

		/// <summary>
		/// Initializes a new instance of DataTreeNodeEventArgs with DataTreeNode as  parameter.
		/// </summary>
		public DataTreeNodeEventArgs(DataTreeNode node)
		{
			_node = node;
		}

		/// <summary>
		/// Node that which the event is raised.
		/// </summary>
		public DataTreeNode Node 
		{
			get
			{
				return _node;
			}
		}
	}
#endregion // DataTreeNodeEventArgs

#region DataTreeNodeClickEventArgs
	/// <summary>
	/// Event arguments passed when the node gets clicked.
	/// </summary>
	public class DataTreeNodeClickEventArgs: DataTreeNodeEventArgs
	{
		/// <summary>
		/// The value -1 is replaced by the constructor argument, so it is only seen if a derived
		/// constructor skips this assignment.
		/// </summary>
		private int _button = -1;

		/// <summary>
		/// Initializes a new instance of DataTreeNodeClickEventArgs with DataTreeNode and 
		/// mouse click indicator. 
		/// </summary>
		/// <param name="node">Clicked node.</param>
		/// <param name="button">Mouse click indicator.</param>
		public DataTreeNodeClickEventArgs(DataTreeNode node, int button)
			: base(node)
		{
			// This is passed through without checks. Its meaning is defined by the caller that
			// raises the click event.
			_button = button;
		}

		/// <summary>
		/// Returns mouse click indicator.
		/// </summary>
		public int Button 
		{
			get
			{
				return _button;
			}
		}
	}
#endregion // DataTreeNodeClickEventArgs

#region DataTreeSelectionEventArgs
	/// <summary>
	/// Object representing the event arguments for the SelectionChanged event.
	/// </summary>
	public class DataTreeSelectionEventArgs : EventArgs
	{
		/// <summary>
		/// These fields are internal and the lists are returned by reference, so code that raises
		/// the event fills them directly. Handlers receive the same mutable instances.
		/// </summary>
		internal List<DataTreeNode> _oldSelectedNodes;
		internal List<DataTreeNode> _newSelectedNodes;

		/// <summary>
		/// Initializes a new instance of the DataTreeSelectionEventArgs class.
		/// </summary>
		public DataTreeSelectionEventArgs ()
		{
			// Both lists start empty rather than null, so handlers can enumerate them without a
			// null check.
			_oldSelectedNodes = new List<DataTreeNode>();
			_newSelectedNodes = new List<DataTreeNode>();
		}

		/// <summary>
		/// A list of nodes that were selected previously.
		/// </summary>
		public List<DataTreeNode> OldSelectedNodes 
		{
			get
			{
				return _oldSelectedNodes;
			}
		}

		/// <summary>
		/// A list of nodes that are currently selected.
		/// </summary>
		public List<DataTreeNode> NewSelectedNodes 
		{
			get
			{
				return _newSelectedNodes;
			}
		}
	}
#endregion // DataTreeSelectionEventArgs

#region DataTreeCheckBoxSelectionEventArgs
	/// <summary>
	/// Object representing the event arguments for the AfterCheckChanged event.
	/// </summary>
	public class DataTreeCheckBoxSelectionEventArgs : EventArgs
	{
		/// <summary>
		/// The lists are exposed by reference, as in DataTreeSelectionEventArgs.
		/// </summary>
		internal List<DataTreeNode> _oldCheckedNodes;
		internal List<DataTreeNode> _newCheckedNodes;

		/// <summary>
		/// Initializes a new instance of the DataTreeCheckBoxSelectionEventArgs class.
		/// </summary>
		public DataTreeCheckBoxSelectionEventArgs()
		{
			// Both lists start empty, never null.
			_oldCheckedNodes = new List<DataTreeNode>();
			_newCheckedNodes = new List<DataTreeNode>();
		}

		/// <summary>
		/// A list of nodes which were checked previously.
		/// </summary>
		public List<DataTreeNode> OldCheckedNodes
		{
			get
			{
				return _oldCheckedNodes;
			}
		}

		/// <summary>
		/// A list of nodes which are checked currently.
		/// </summary>
		public List<DataTreeNode> NewCheckedNodes
		{
			get
			{
				return _newCheckedNodes;
			}
		}
	}
#endregion // DataTreeCheckBoxSelectionEventArgs

#region DataTreeNodeDroppedEventArgs
	/// <summary>
	/// The event arguments for the nodes when nodes are dropped.
	/// </summary>
	public class DataTreeNodeDroppedEventArgs : EventArgs
	{
		/// <summary>
		/// All five values are stored as given, with no copying or validation. A handler that
		/// changes SourceNodes changes the caller's list.
		/// </summary>
		private WebDataTree _sourceTree;
		private List<DataTreeNode> _sourceNodes;
		private DataTreeNode _destNode;
		private DragDropEffect _dragDropEffect;
		private DragDropPoint _dropPoint;

		/// <summary>
		/// Initializes a new instance of the DataTreeNodeDroppedEventArgs class.
		/// </summary>
		public DataTreeNodeDroppedEventArgs(
			WebDataTree sourceTree,
			List<DataTreeNode> sourceNodes,
			DataTreeNode destNode,
			DragDropEffect dragDropEffect,
			DragDropPoint dropPoint)
		{
			_sourceTree = sourceTree;
			_sourceNodes = sourceNodes;
			_destNode = destNode;
			_dragDropEffect = dragDropEffect;
			_dropPoint = dropPoint;
		}

		/// <summary>
		/// Returns the source WebDataTree object associated with this event.
		/// </summary>
		public WebDataTree SourceTree
		{
			get
			{
				return _sourceTree;
			}
		}

		/// <summary>
		/// Returns the nodes being dropped.
		/// </summary>
		public List<DataTreeNode> SourceNodes
		{
			get
			{
				return _sourceNodes;
			}
		}

		/// <summary>
		/// Returns the destination node of the nodes being dropped.
		/// </summary>
		public DataTreeNode DestNode
		{
			get
			{
				return _destNode;
			}
		}

		/// <summary>
		/// Returns the resulting DragDropEffect from the dragged nodes.
		/// </summary>
		public DragDropEffect DragDropEffect
		{
			get
			{
				return _dragDropEffect;
			}
		}

		/// <summary>
		/// Returns the resulting DragDropPoint from the dragged nodes.
		/// </summary>
		public DragDropPoint DragDropPoint
		{
			get
			{
				return _dropPoint;
			}
		}
	}
#endregion // DataTreeNodeDroppedEventArgs

#region DataTreeCommandEventArgs
	/// <summary>
	/// The event arguments for WebDataTree when a command is raised.
	/// </summary>
	public class DataTreeCommandEventArgs : System.Web.UI.WebControls.CommandEventArgs
	{
		/// <summary>
		/// The command name and argument come from the base class through the original args. This
		/// class adds only the node and the source.
		/// </summary>
		private object commandSource;
		private DataTreeNode node;

		/// <summary>
		/// Initializes a new instance of the DataTreeCommandEventArgs class.
		/// </summary>
		/// <param name="node">The node which the command was raised on.</param>
		/// <param name="commandSource">The source of the command.</param>
		/// <param name="originalArgs">The original CommandEventArgs that was bubbled up.</param>
		public DataTreeCommandEventArgs(DataTreeNode node, object commandSource, System.Web.UI.WebControls.CommandEventArgs originalArgs)
            : base(originalArgs)
		{
			this.node = node;
			this.commandSource = commandSource;
		}

		/// <summary>
		/// Returns the source of the command being raised.
		/// </summary>
		public object CommandSource
		{
			get
			{
				return this.commandSource;
			}
		}

		/// <summary>
		/// Returns the node being used in the command.
		/// </summary>
		public DataTreeNode Node
		{
			get
			{
				return this.node;
			}
		}
	}
#endregion // DataTreeCommandEventArgs

#region DataTreeNodeRangeEventArgs
	/// <summary>
	/// Event arguments for events that occur when a series of nodes are loading, or have been loaded.
	/// </summary>
	public class DataTreeNodeRangeEventArgs : EventArgs
	{
		/// <summary>
		/// The collection is stored by reference, so it reflects later changes to the tree's nodes.
		/// </summary>
		DataTreeNodeCollection _nodes;

		/// <summary>
		/// Initializes a new instance of the DataTreeNodeRangeEventArgs.
		/// </summary>
		public DataTreeNodeRangeEventArgs (DataTreeNodeCollection nodes)
		{
			_nodes = nodes;
		}

		/// <summary>
		/// Returns the collection of nodes.
		/// </summary>
		public DataTreeNodeCollection Nodes
		{
			get
			{
				return _nodes;
			}
		}
	}

#endregion // DataTreeNodeRangeEventArgs
}
