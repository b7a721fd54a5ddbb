using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.Shared.PackageInfo_NS;
using Infragistics.Web.UI;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.Framework.Data;
using System.Web.UI.Design;
using Infragistics.Web.UI.NavigationControls.Design;

namespace Infragistics.Web.UI.NavigationControls
{
	/// <summary>
	/// DataTreeNode object that represents an element of the DataTree collection
	/// </summary>
	public class DataTreeNode : NavItem, INamingContainer
	{
        /// <summary>
        /// Set by template handling elsewhere; this class only stores it and exposes it through
        /// IsUserDefinedTemplate.
        /// </summary>
        private bool _isUserDefinedTemplate;

        /// <summary>
        /// Slot numbers into the base property store. They must stay unique among this node's slots
        /// and below PropCount (20), and they must not move, because stored state is keyed by these
        /// numbers.
        /// </summary>
        private static class PropertyIDs
        {
            internal const int Expanded = 9;
            internal const int Editable = 12;
            internal const int CssClass = 13;
            internal const int SelectedCssClass = 14;
            internal const int ActiveCssClass = 15;
            internal const int HoverCssClass = 16;
            internal const int DisabledCssClass = 17;
            internal const int CheckState = 18;
        }
        
        /// <summary>
        /// Initializes a new instance of the DataTreeNode class.
        /// </summary>
        public DataTreeNode()
			: base()
		{
			
		}

		#region Public Properties

        /// <summary>
        /// Gets or sets the nametag of the Cascading Style Sheet (CSS) for the node.
        /// </summary>
        [DefaultValue("")]
        [LocalizedDescription("LD_DTN_P_CssClass")]
        [LocalizedCategory("LC_Appearance")]
        public string CssClass
        {
            get
            {
                return this.GetValue(PropertyIDs.CssClass, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.CssClass, value);
            }
        }

        /// <summary>
        /// Gets or sets the nametag of the Cascading Style Sheet (CSS) applied to the node when the node is selected.
        /// </summary>
        [LocalizedDescription("LD_DTN_P_SelectedCssClass")]
        [DefaultValue("")]
        [LocalizedCategory("LC_Appearance")]
        public string SelectedCssClass
        {
            get
            {
                return this.GetValue(PropertyIDs.SelectedCssClass, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.SelectedCssClass, value);
            }
        }

        /// <summary>
        /// Gets or sets a value that describes the cascading style sheet (CSS) that will be applied on the DataTree node element when the node active.
        /// </summary>
        [LocalizedCategory("LC_Appearance")]
        [LocalizedDescription("LD_DTN_P_ActiveCssClass")]
        [DefaultValue("")]
        public string ActiveCssClass
        {
            get
            {
                return this.GetValue(PropertyIDs.ActiveCssClass, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.ActiveCssClass, value);
            }
        }

        /// <summary>
        /// Gets or sets the nametag of the Cascading Style Sheet (CSS) applied when the mouse pointer hovers over the node.
        /// </summary>
        [LocalizedDescription("LD_DTN_P_HoverCssClass")]
        [DefaultValue("")]
        [LocalizedCategory("LC_Appearance")]
        public string HoverCssClass
        {
            get
            {
                return this.GetValue(PropertyIDs.HoverCssClass, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.HoverCssClass, value);
            }
        }

        /// <summary>
        /// Gets or sets the nametag of the Cascading Style Sheet (CSS) applied when the node is disabled.
        /// </summary>
        [LocalizedDescription("LD_DTN_P_DisabledCssClass")]
        [DefaultValue("")]
        [LocalizedCategory("LC_Appearance")]
        public string DisabledCssClass
        {
            get
            {
                return this.GetValue(PropertyIDs.DisabledCssClass, string.Empty);
            }
            set
            {
                this.SetValue(PropertyIDs.DisabledCssClass, value);
            }
        }

        /// <summary>
        /// Gets or sets the value that indicates whether the child node is visible (expanded) or invisible (collapsed). 
        /// </summary>
        [LocalizedCategory("LC_Behavior")]
        [LocalizedDescription("LD_DTN_P_Expanded")]
        [DefaultValue(false)]
        public bool Expanded
        {
            get
            {
                return this.GetValue(PropertyIDs.Expanded, false);
            }
            set
            {
                this.SetValue(PropertyIDs.Expanded, value);
				
				// With single-branch expand on, opening a node closes its siblings. This only
				// applies at levels up to SingleBranchExpandLevel, or at every level when that is
				// -1.
				if (this.DataTree != null && this.DataTree.EnableSingleBranchExpand == true)
				{
					// collapse all if this node is expanded
					if (value == true)
					{
						// A level of -1 means no limit. Otherwise, for example, with a limit of 1,
						// nodes at levels 0 and 1 close their siblings and deeper nodes do not.
						if (this.DataTree.SingleBranchExpandLevel == -1
							|| this.Level <= this.DataTree.SingleBranchExpandLevel)
						{
							// Siblings of a root node live in the tree's Nodes; siblings of any
							// other node live in its parent's Nodes.
							DataTreeNodeCollection nodes = 
								(this.ParentNode == null ? this.DataTree.Nodes : this.ParentNode.Nodes);
							foreach (DataTreeNode otherNode in nodes)
							{
								if (otherNode != this)
								{
									// Setting false here goes back through this setter, so each
									// sibling also runs the active-visibility check below. It
									// never re-enters the sibling loop, because that loop only
									// runs for true.
									otherNode.Expanded = false;
								}
							}
						}
					}
				}

				// After a collapse the tree may need to move the active node so it does not stay
				// hidden inside the closed branch.
				if (value == false && this.DataTree != null)
					this.DataTree.EnsureActiveVisible(this);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the node is selected.
        /// </summary>
        [LocalizedDescription("LD_DTN_P_Selected")]
        [LocalizedCategory("LC_Data")]
        [DefaultValue(false)]
        public bool Selected
        {
            get
            {
                // Selection is kept as a client UI flag rather than a numbered slot, so
                // EnsureFlags can send it to the browser.
                return this.GetValue(ClientUIFlags.Selected, false, ClientUIFlagType.Boolean);
            }
            set
            {
                // Leaves the store untouched when nothing changes, so reassigning the same value
                // is never recorded as a change.
                if (this.Selected == value)
                {
                    return;
                }

                this.SetValue(ClientUIFlags.Selected, value);
            }
        }

        /// <summary>
        /// Gets or sets the value that indicates whether a checkbox is checked for the node control.
        /// </summary>
        [LocalizedCategory("LC_Data")]
        [LocalizedDescription("LD_DTN_P_CheckState")]
        [DefaultValue(CheckBoxState.Unchecked)]
        public CheckBoxState CheckState
        {
            get
            {
                return (CheckBoxState)this.GetValue(PropertyIDs.CheckState, CheckBoxState.Unchecked);
            }
            set
            {
                this.SetValue(PropertyIDs.CheckState, value);
                // The check box is created lazily. Once it exists it has to be kept in step with
                // the stored state, or the rendered box would show a stale state.
                if (this._checkBox != null)
                {
                    this._checkBox.State = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the javascript initiated node is editable.
        /// </summary>
        [DefaultValue(DataTreeNodeEditableProps.Auto)]
        [LocalizedCategory("LC_Behavior")]
        [LocalizedDescription("LD_DTN_P_Editable")]
        public DataTreeNodeEditableProps Editable
		{
            get
            {
                return (DataTreeNodeEditableProps)this.GetValue(PropertyIDs.Editable, DataTreeNodeEditableProps.Auto);
            }
            set
            {
                this.SetValue(PropertyIDs.Editable, value);
            }
        }

        /// <summary>
        /// Gets or sets whether the node is draggable. To allow a node to be draggable the 
        /// DataTree.EnableDragAndDrop property needs to be true, and this property value needs to be set to true.
        /// The EnableDragAndDrop of the DataTree defaults to false, but this property on the DataTreeNode defaults to true.
        /// </summary>
		[LocalizedCategory("LC_Behavior")]
        [LocalizedDescription("LD_DTN_P_Draggable")]
        [DefaultValue(true)]
        public bool Draggable
        {
            get
            {
                // Stored as a defaultable flag so that an unset value reads as true.
                return this.GetValue(ClientUIFlags.Draggable, true, ClientUIFlagType.DefaultableBoolean);
            }
            set
            {
                // As with Selected, an unchanged value is never written, which keeps an unset flag
                // in its default state.
                if (this.Draggable == value)
                {
                    return;
                }

                // The bool is converted to an explicit True or False, because the flag type has a
                // third, unset state.
                this.SetValue(ClientUIFlags.Draggable, value ? DefaultableBoolean.True : DefaultableBoolean.False);
            }
        }

        /// <summary>
        /// Gets or sets whether the node is droppable. To allow a node to be droppable the 
        /// DataTree.EnableDragAndDrop property needs to be true, and this property value needs to be set to true.
        /// The EnableDragAndDrop of the DataTree defaults to false, but this property on the DataTreeNode defaults to true.
        /// </summary>
        [LocalizedDescription("LD_DTN_P_Droppable")]
        [DefaultValue(true)]
        [LocalizedCategory("LC_Behavior")]
        public bool Droppable
        {
            get
            {
                return this.GetValue(ClientUIFlags.Droppable, true, ClientUIFlagType.DefaultableBoolean);
            }
            set
            {
                if (this.Droppable == value)
                {
                    return;
                }

                this.SetValue(ClientUIFlags.Droppable, value ? DefaultableBoolean.True : DefaultableBoolean.False);
            }
        }
        #endregion

        #region Nonpublic Proterties

        Framework.ImageCheckBox _checkBox;

        /// <summary>
        /// Gets the check box object.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        protected internal Framework.ImageCheckBox CheckBox
        {
            get
            {
                if (this._checkBox == null)
                {
                    // Needs DataTree to be non-null, which means the node must already belong to a
                    // tree before CheckBox is first read. The new box picks up the current
                    // CheckState.
                    this._checkBox = new Infragistics.Web.UI.Framework.ImageCheckBox(this, this.DataTree.RunBot, "check", "");
					this._checkBox.State = this.CheckState;
				}

                return this._checkBox;
            }
        }

		/// <summary>
		/// Gets the DataTree control to which this node belongs.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Infragistics.Web.UI.NavigationControls.WebDataTree DataTree
        {
            get
            {
                return this.NavControl as WebDataTree;
            }
        }

        /// <summary>
        /// Gets the previous sibling of the current node. 
        /// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
        public DataTreeNode PreviousNode
        {
            get
			{
				// Index is the position among siblings; index 0 has no previous sibling, so the
				// result is null.
				int myIndex = this.Index;
				DataTreeNodeCollection nodes;

				if (this.ParentNode != null)
					nodes = this.ParentNode.Nodes;
				else
					nodes = this.NavControl.Items as DataTreeNodeCollection;

				if (myIndex > 0)
					return nodes[myIndex - 1];
				return null;
            }
        }

		/// <summary>
		/// Gets the previous sibling of the current node that is visible.
		/// </summary>
		internal DataTreeNode PreviousVisibleNode
		{
			get
			{
				DataTreeNode prev = this.PreviousNode;

				// Steps back over hidden siblings. Returns null when every earlier sibling is
				// hidden.
				while (prev != null && prev.Visible == false)
				{
					prev = prev.PreviousNode;
				}

				return prev;
			}
		}

		/// <summary>
		/// Gets the next sibling of the current node.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataTreeNode NextNode
        {
            get
			{
				int myIndex = this.Index;
				DataTreeNodeCollection nodes;

				if (this.ParentNode != null)
					nodes = this.ParentNode.Nodes;
				else
					nodes = this.NavControl.Items as DataTreeNodeCollection;

				// The last sibling, at index Count - 1, has no next node.
				if (myIndex < nodes.Count - 1)
					return nodes[myIndex + 1];

				return null;
            }
        }

		/// <summary>
		/// Gets the next sibling of the current node that is visible.
		/// </summary>
		internal DataTreeNode NextVisibleNode
		{
			get
			{
				DataTreeNode next = this.NextNode;

				// Mirror of PreviousVisibleNode: skips hidden siblings going forward and returns
				// null if there are none.
				while (next != null && next.Visible == false)
				{
					next = next.NextNode;
				}

				return next;
			}
		}

        /// <summary>
        /// Gets the parent node. 
        /// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
        public DataTreeNode ParentNode
        {
            get
            {
                return this.ParentItem as DataTreeNode;
            }
        }

        /// <summary>
        /// Gets the collection of child nodes.
        /// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[PersistenceMode(PersistenceMode.InnerProperty)]
        public DataTreeNodeCollection Nodes
        {
            get
            {
                // A node that is not attached to a control yet gets its own child collection the
                // first time Nodes is read. This lets nodes be built before they are added to a
                // tree.
                if (this.NavControl == null && this.InnerItemsInitialized == false)
                {
                    DataTreeNodeCollection nodes = new DataTreeNodeCollection();
                    this.InitializeReferences(nodes, this.NavControl, this);
                    this.InnerItems = nodes;
                }
                return (DataTreeNodeCollection)this.InnerItems;
            }
        }

        private System.Web.UI.WebControls.Unit _nodeContentsHeight = System.Web.UI.WebControls.Unit.Empty;
		/// <summary>
		/// Gets or sets the height of the node contents.
		/// </summary>
		[LocalizedCategory("LC_Appearance")]
		[DefaultValue(typeof(Unit), "0")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal System.Web.UI.WebControls.Unit NodeContentsHeight
		{
			get { return _nodeContentsHeight; }
			set { _nodeContentsHeight = value; }
		}
		#endregion

		#region Methods

        /// <summary>
        /// Expands all children.
        /// </summary>
        public void ExpandChildren()
        {
            // Sets this node before recursing, so expansion runs top-down. With single-branch
            // expand on, each child's expand also closes that child's siblings.
            this.Expanded = true;
            foreach (DataTreeNode node in this.Nodes)
            {
                node.ExpandChildren();
            }
        }

        /// <summary>
        /// Expands all ancestors.
        /// </summary>
        public void ExpandAnscestors()
        {
            // Walks up the chain one parent at a time; a root node does nothing.
            if (this.ParentNode != null)
            {
                this.ParentNode.Expanded = true;
                this.ParentNode.ExpandAnscestors();
            }
        }

        /// <summary>
        /// Collapse all children.
        /// </summary>
        public void CollapseChildren()
        {
            // Every collapse also runs the tree's active-visibility check, as the Expanded setter
            // does.
            this.Expanded = false;
            foreach (DataTreeNode node in this.Nodes)
            {
                node.CollapseChildren();
            }
        }
        

        /// <summary>
        /// Collapse Ancestors.
        /// </summary>
        public void CollapseAncestors()
        {
            if (this.ParentNode != null)
            {
                this.ParentNode.Expanded = false;
                this.ParentNode.CollapseAncestors();
            }
        }

        /// <summary>
        /// Removes the current node from the tree.
        /// </summary>
        public void Remove()
        {
            if (this.ParentNode != null)
            {
                // The parent is captured first because once this node is removed its ParentNode no
                // longer points there.
                DataTreeNode parent = this.ParentNode;
                bool check = true;
                this.ParentNode.Nodes.Remove(this);
                // The parent becomes Checked when all of its remaining children are Checked.
                // Partial children count as not checked, so they block this.
                for (int i = 0; i < parent.Nodes.Count; i++)
                {
                    if (parent.Nodes[i].CheckState != CheckBoxState.Checked)
                    {
                        check = false;
                        break;
                    }
                }
                // If the last child was removed there are no children left, and the parent's check
                // state is left as it was.
                if (check && parent.Nodes.Count != 0)
                {
                    parent.CheckState = CheckBoxState.Checked;
                }
            }
            else
            {
                ((WebDataTree)this.ControlMain).Nodes.Remove(this);
            }
        }

        internal void CallLoadClientProperties(object[] values)
        {
            this.LoadClientProperties(values);
        }
        
        internal void CallLoadClientBindingProperties(object[] item)
        {
            // The constant and the array allocated from it are never used, because values is
            // overwritten with item right away.
            const int EXPECTED_NUMBER_OF_ITEMS = 20;

            object[] values = new object[EXPECTED_NUMBER_OF_ITEMS];

            values = item;
            // Wraps item as the single element of the argument array that is passed to
            // LoadClientProperties.
            this.CallLoadClientProperties(new object[] { values });
        }
		#endregion

		#region Overrides

        /// <summary>
        /// Returns the full address of the node (invalid in callback since full hierarchy isn't represented, relative address is returned).
        /// </summary>
        protected internal override string FullAddress
        {
            get
            {
                // When viewstate is off, the full hierarchy address is respected, otherwise
                // duplicate ids can occur when new nodes are added in later callbacks.
                if (System.Web.HttpContext.Current == null)
                {
                    // Outside a request there is no callback to consider, so the base hierarchical
                    // address is used.
                    return base.FullAddress;
                }

                if (!((this.Owner.ControlMain as WebDataTree)).IsInsideCallback)
                {
                    return base.FullAddress;
                }

                if (((this.Owner.ControlMain as WebDataTree)).EnableViewStateInternal)
                {
                    return base.FullAddress;
                }

                // Inside a callback with view state off, only part of the tree is known. Addresses
                // are therefore built relative to the node being called back, for example the
                // address "3.1" plus ".2" gives "3.1.2".
                if (this.Level == 0)
                    return this.Index.ToString();

                return ((this.Owner.ControlMain as WebDataTree)).CallbackNodeAddress + "." + this.Index;
            }
        }

		/// <summary>
		/// Creates a copy of the current item.
		/// </summary>
		/// <returns>A copy of this instance of the object.</returns>
		public override object Clone()
		{
			// CreateItem from the current NavControl is used so the copy is of the type the
			// control creates. This means Clone needs NavControl to be non-null.
			DataTreeNode newNode = this.NavControl.CreateItem() as DataTreeNode;
            newNode.Value = this.Value;
            newNode.Text = this.Text;
            newNode.ToolTip = this.ToolTip;
            newNode.Enabled = this.Enabled;
            newNode.NavigateUrl = this.NavigateUrl;
            newNode.Target = this.Target;
            newNode.CssClass = this.CssClass;
            newNode.DataItem = this.DataItem;
            newNode.DataPath = this.DataPath;
            newNode.Enabled = this.Enabled;
            // With single-branch expand, copying Expanded may collapse siblings of the new node
            // once it is attached to the tree.
            newNode.Expanded = this.Expanded;
            newNode.HoverCssClass = this.HoverCssClass;
            newNode.SelectedCssClass = this.SelectedCssClass;
            newNode.DisabledCssClass = this.DisabledCssClass;
            newNode.ActiveCssClass = this.ActiveCssClass;
            newNode.ImageUrl = this.ImageUrl;
            newNode.ImageToolTip = this.ImageToolTip;
            newNode.Key = this.Key;
            newNode.NavigateUrl = this.NavigateUrl;
            newNode.Selected = this.Selected;
            newNode.CheckState = this.CheckState;
            newNode.Editable = this.Editable;
            newNode.Target = this.Target;
            newNode.TemplateId = this.TemplateId;
            newNode.Text = this.Text;
            newNode.ToolTip = this.ToolTip;
            newNode.Value = this.Value;
            ((IStateManager)newNode).TrackViewState();
            // The control is set last, after tracking has started.
            newNode.NavControl = this.NavControl;
            return newNode;
        }

        /// <summary>
        /// Creates a copy of the current item. If deepclone is true, also copies all the child nodes.
        /// </summary>
        /// <param name="deepClone">Specifies whether or not to copy all child nodes.</param>
        /// <returns>A copy of this instance of the object.</returns>
        public virtual DataTreeNode Clone(bool deepClone)
		{
			DataTreeNode newNode = (DataTreeNode)this.Clone();

            // Deep cloning recurses through every level of children. Each child copy is added to
            // the new node and then has its owner and control set again.
            if (deepClone && this.HasChildren)
            {
                foreach (DataTreeNode node in this.Nodes)
                {
                    DataTreeNode childNode = node.Clone(deepClone);
                    newNode.Nodes.Add(childNode);
                    childNode.Owner = newNode.Nodes;
                    newNode.Nodes.ControlMain = newNode.ControlMain;

                }
            }
			return newNode;
		}

        /// <summary>
        /// Sets the necessary client properties for the node.
        /// </summary>
        protected override void EnsureFlags()
        {
            // The flags are always written explicitly, true or false, so the client gets a
            // definite value even when a property is still at its default.
            base.EnsureFlags();
            if (this.Selected)
            {
                this.EnsureFlag(ClientUIFlags.Selected, true);
            }
            else
            {
                this.EnsureFlag(ClientUIFlags.Selected, false);
            }

            if (this.Draggable)
            {
                this.EnsureFlag(ClientUIFlags.Draggable, DefaultableBoolean.True);
            }
            else
            {
                this.EnsureFlag(ClientUIFlags.Draggable, DefaultableBoolean.False);
            }

            if (this.Droppable)
            {
                this.EnsureFlag(ClientUIFlags.Droppable, DefaultableBoolean.True);
            }
            else
            {
                this.EnsureFlag(ClientUIFlags.Droppable, DefaultableBoolean.False);
            }
        }

        /// <summary>
        /// The number of properties on the object.
        /// </summary>
        protected override int PropCount
        {
          // Must be larger than every slot number in PropertyIDs; the highest there is 18.
          get { return 20; }
        }

        #endregion

        #region internal Properties

        protected internal bool IsUserDefinedTemplate
        {
            get
            {
                return this._isUserDefinedTemplate;
            }
            set
            {
                this._isUserDefinedTemplate = value;
            }
        }

        #endregion
	}
}
