namespace Infragistics.Web.UI.NavigationControls
{
	using System;
	using System.ComponentModel;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Collections;
	using System.Data;
	using System.Web;

	using Infragistics.Web.UI.Framework;
	using Infragistics.Web.UI.Framework.Data;

	internal class WebDataTreeAssemblyRef
	{
		internal const string WebDataTree = "igWebDataTree.js";

		internal const string WebDataTreeNode = "igWebDataTreeNode.js";

		internal const string WebDataTreeFolder = "Infragistics.Web.UI.NavigationControls.WebDataTree.js";
		/// <summary>
		/// Name of the alternate release script, formed by suffixing the folder name.
		/// </summary>
		internal const string WebDataTreeFolder_release = WebDataTreeFolder + "_obf";
	}

	/// <summary>
	/// Controls which server events trigger AutoPostBack on the client.
	/// </summary>
	public class DataTreeAutoPostBackFlags : ObjectBase
	{
		/// <summary>
		/// Single-letter keys keep the serialized state short; each flag needs its own key, and
		/// changing one loses values saved under the old key.
		/// </summary>
		private const string NodeClickID = "A";
		private const string NodeEditingTextChangedID = "B";
		private const string SelectionChangedID = "C";
		private const string NodeExpandedID = "D";
		private const string NodeCollapsedID = "E";
		private const string CheckBoxSelectionChangedID = "F";

		private const string NodeAddedID = "G";
		private const string NodeRemovedID = "H";

		private const string NodeDroppedActionID = "I";

		/// <summary>
		/// Initializes a new <see cref="DataTreeAutoPostBackFlags"/>
		/// </summary>
		/// <param name="trackViewState">Specifies whether changes to the object's properties will be recorded in viewstate.</param>
		public DataTreeAutoPostBackFlags(bool trackViewState)
			: base(trackViewState)
		{
		}

		/// <summary>
		/// Initializes a new <see cref="DataTreeAutoPostBackFlags"/>
		/// </summary>
		public DataTreeAutoPostBackFlags()
		{
		}

		#region NodeClick
		/// <summary>
		/// Gets/sets whether NodeClick Event causes a Post Back
		/// </summary>
		[LocalizedDescription("LD_DT_APF_P_NodeClick")]
		[DefaultValue(AutoPostBackFlag.Off)]
		[NotifyParentProperty(true)]
		public AutoPostBackFlag NodeClick
		{
			get
			{
				// Values are kept as int and cast back, so an unset key reads as Off.
				return (AutoPostBackFlag)this.GetValue(NodeClickID, (int)(AutoPostBackFlag.Off));
			}
			set
			{
				this.SetValue(NodeClickID, (int)value);
			}
		}
		#endregion NodeClick

		#region NodeEditingTextChanged
		/// <summary>
		/// Gets/sets whether NodeEditingTextChanged Event causes a Post Back
		/// </summary>
		[LocalizedDescription("LD_DT_APF_P_NodeEditingTextChanged")]
		[DefaultValue(AutoPostBackFlag.Off)]
		[NotifyParentProperty(true)]
		public AutoPostBackFlag NodeEditingTextChanged
		{
			get
			{
				return (AutoPostBackFlag)this.GetValue(NodeEditingTextChangedID, (int)(AutoPostBackFlag.Off));
			}
			set
			{
				this.SetValue(NodeEditingTextChangedID, (int)value);
			}
		}
		#endregion NodeEditingTextChanged

		#region SelectionChanged
		/// <summary>
		/// Gets/sets whether SelectionChanged Event causes a Post Back
		/// </summary>
		[LocalizedDescription("LD_DT_APF_P_SelectionChanged")]
		[DefaultValue(AutoPostBackFlag.Off)]
		[NotifyParentProperty(true)]
		public AutoPostBackFlag SelectionChanged
		{
			get
			{
				return (AutoPostBackFlag)this.GetValue(SelectionChangedID, (int)(AutoPostBackFlag.Off));
			}
			set
			{
				this.SetValue(SelectionChangedID, (int)value);
			}
		}
		#endregion SelectionChanged

		#region CheckBoxSelectionChanged
		/// <summary>
		/// Gets/sets whether CheckBoxSelectionChanged Event causes a Post Back
		/// </summary>
		[LocalizedDescription("LD_DT_APF_P_CheckBoxSelectionChanged")]
		[DefaultValue(AutoPostBackFlag.Off)]
		[NotifyParentProperty(true)]
		public AutoPostBackFlag CheckBoxSelectionChanged
		{
			get
			{
				return (AutoPostBackFlag)this.GetValue(CheckBoxSelectionChangedID, (int)(AutoPostBackFlag.Off));
			}
			set
			{
				this.SetValue(CheckBoxSelectionChangedID, (int)value);
			}
		}
		#endregion CheckBoxSelectionChanged

		#region NodeExpanded
		/// <summary>
		/// Gets/sets whether NodeExpanded Event causes a Post Back
		/// </summary>
		[LocalizedDescription("LD_DT_APF_P_NodeExpanded")]
		[DefaultValue(AutoPostBackFlag.Off)]
		[NotifyParentProperty(true)]
		public AutoPostBackFlag NodeExpanded
		{
			get
			{
				return (AutoPostBackFlag)this.GetValue(NodeExpandedID, (int)(AutoPostBackFlag.Off));
			}
			set
			{
				this.SetValue(NodeExpandedID, (int)value);
			}
		}
		#endregion NodeExpanded

		#region NodeCollapsed
		/// <summary>
		/// Gets/sets whether NodeCollapsed Event causes a Post Back
		/// </summary>
		[LocalizedDescription("LD_DT_APF_P_NodeCollapsed")]
		[DefaultValue(AutoPostBackFlag.Off)]
		[NotifyParentProperty(true)]
		public AutoPostBackFlag NodeCollapsed
		{
			get
			{
				return (AutoPostBackFlag)this.GetValue(NodeCollapsedID, (int)(AutoPostBackFlag.Off));
			}
			set
			{
				this.SetValue(NodeCollapsedID, (int)value);
			}
		}
		#endregion NodeCollapsed

		#region NodeAdded
		/// <summary>
		/// Gets/sets whether NodeAdded Event causes a Post Back
		/// </summary>
		[LocalizedDescription("LD_DT_APF_P_NodeAdded")]
		[DefaultValue(AutoPostBackFlag.Off)]
		[NotifyParentProperty(true)]
		public AutoPostBackFlag NodeAdded
		{
			get
			{
				return (AutoPostBackFlag)this.GetValue(NodeAddedID, (int)(AutoPostBackFlag.Off));
			}
			set
			{
				this.SetValue(NodeAddedID, (int)value);
			}
		}
		#endregion NodeAdded

		#region NodeRemoved
		/// <summary>
		/// Gets/sets whether NodeRemoved Event causes a Post Back
		/// </summary>
		[LocalizedDescription("LD_DT_APF_P_NodeRemoved")]
		[DefaultValue(AutoPostBackFlag.Off)]
		[NotifyParentProperty(true)]
		public AutoPostBackFlag NodeRemoved
		{
			get
			{
				return (AutoPostBackFlag)this.GetValue(NodeRemovedID, (int)(AutoPostBackFlag.Off));
			}
			set
			{
				this.SetValue(NodeRemovedID, (int)value);
			}
		}
		#endregion NodeRemoved

		#region NodeDropped
		/// <summary>
		/// Gets/sets whether NodeDropped Event causes a Post Back
		/// </summary>
		[LocalizedDescription("LD_DT_APF_P_DragDrop")]
		[DefaultValue(AutoPostBackFlag.Off)]
		[NotifyParentProperty(true)]
		public AutoPostBackFlag NodeDropped
		{
			get
			{
				return (AutoPostBackFlag)this.GetValue(NodeDroppedActionID, (int)(AutoPostBackFlag.Off));
			}
			set
			{
				this.SetValue(NodeDroppedActionID, (int)value);
			}
		}
		#endregion //NodeDropped

		#region IsEmpty
		/// <summary>
		/// Returns a boolean value indicating whether the current object has all of its default values.
		/// </summary>
		public override bool IsEmpty
		{
			get
			{
				// Only when all nine flags are Off are they treated as default and left out of
				// serialization; a new flag must be added here as well.
				return (this.NodeClick == AutoPostBackFlag.Off &&
					this.NodeEditingTextChanged == AutoPostBackFlag.Off &&
					this.SelectionChanged == AutoPostBackFlag.Off &&
					this.NodeExpanded == AutoPostBackFlag.Off &&
					this.NodeCollapsed == AutoPostBackFlag.Off &&
					this.CheckBoxSelectionChanged == AutoPostBackFlag.Off &&
					this.NodeAdded == AutoPostBackFlag.Off &&
					this.NodeRemoved == AutoPostBackFlag.Off &&
					this.NodeDropped == AutoPostBackFlag.Off);
			}
		}
		#endregion //IsEmpty
	}

	/// <summary>
	/// Binding Manager to help out with the databinding.
	/// </summary>
	public class DataTreeBindingManager : HierarchicalBindingManager
	{
		private WebDataTree _dataTree;

		/// <summary>
		/// Public constructor
		/// </summary>
		/// <param name="control"></param>
		public DataTreeBindingManager( WebControl control ) : base( control )
		{
			// The cast yields null for any control other than a WebDataTree, and every later
			// member would then fail on it.
			this._dataTree = control as WebDataTree;
		}

		/// <summary>
		/// Creates a item binding object
		/// </summary>
		/// <returns></returns>
		protected override NavItemBinding CreateNavItemBinding()
		{
			return new DataTreeNodeBinding( this._dataTree );
		}

		/// <summary>
		/// returns the data binding collection
		/// </summary>
		public override Infragistics.Web.UI.Framework.Data.DataBindingCollection DataBindings
		{
			get
			{
				return this._dataTree.DataBindings;
			}
		}

		/// <summary>
		/// Overriden implementation of the DataBind method
		/// </summary>
		/// <param name="dataSource">the data source to bind the control to</param>
		public override void DataBind(object dataSource)
		{
			bool IsPostBack = false;
			if (this._dataTree.Page != null)
				IsPostBack = this._dataTree.Page.IsPostBack;

			// return without rebinding if the following 
			// conditions are satisfied
			if (this._dataTree.IsDataBound &&
				false == this._dataTree.ForceDataBinding &&
				true == this._dataTree.EnableAjax &&
				true == this._dataTree.EnableViewState)
			{
				if (IsPostBack && !this._dataTree.IsInsideCallback)
				{
					return;
				}
			}
			
			// The AJAX mode is copied from the tree on every bind, so the manager follows the
			// current setting.
			this.EnableAjax = this._dataTree.EnableAjax;

				if (this.RootWebObject == null)
				{
					// The root object is set only once, and stays the same across later binds.
					this.RootWebObject = this._dataTree.RootItem;
				}

			// invoke the base method to get the job done
			base.DataBind(dataSource);
		}

		/// <summary>
		/// Returns the parent node of the collection.
		/// </summary>
		/// <param name="parent">Object whose child collection needs to be returned.</param>
		/// <returns></returns>
		protected internal override IList CreateCollection( IDataObject parent )
		{
			// Null or a root item maps to the top-level node collection, and any other parent must
			// be a DataTreeNode.
			if (null == parent || parent is Infragistics.Web.UI.Framework.RootItem)
			{
				return this._dataTree.Nodes;
			}

			DataTreeNode node = parent as DataTreeNode;
			return node.Nodes;
		}

		/// <summary>
		/// Creates a new dataobject in the specified collection.
		/// </summary>
		/// <param name="collection"></param>
		protected internal override IDataObject CreateWebObject( IList collection )
		{
			DataTreeNodeCollection col = collection as DataTreeNodeCollection;
			// The node is created through the tree so it is a DataTreeNode of that tree, and it is
			// attached to the collection before its fields are bound.
			IDataObject newObject = (IDataObject)(_dataTree.CallCreateItem());
			col.Add(newObject as DataTreeNode);
			return newObject;
		}

		/// <summary>
		/// Fires the ItemBound event on the control.
		/// </summary>
		/// <param name="dataObject"></param>
		protected internal override void OnItemBound( IDataObject dataObject )
		{
			// Fire the item bound event
			_dataTree.OnNodeBound(new DataTreeNodeEventArgs(dataObject as DataTreeNode));
		}
	}
}
