using System;
using System.Web.UI;
using Infragistics.Web.UI.Framework;
using Infragistics.Shared;
using Infragistics.Services.Communications;
using Infragistics.Web.UI.NavigationControls.Design;

namespace Infragistics.Web.UI.NavigationControls
{
	/// <summary>
	/// Represents a collection of DataTreeNode objects.
	/// </summary>
	public class DataTreeNodeCollection : NavItemCollection
    {
        #region Properties

        #region Internal Properties

        /// <summary>
        /// Gets the DataTree control to which the nodes in the collection belong.
        /// </summary>
        internal WebDataTree DataTree
        {
            get
            {
                return this.NavControl as WebDataTree;
            }
        }

        #endregion

        #endregion

        #region Methods

         #region Public Methods

        /// <summary>
        /// Creates a node and sets its text and adds it to data tree.
        /// </summary>
        /// <param name="text">The text of the node.</param>
        /// <returns>The reference of the dataTreeNode object.</returns>
        public DataTreeNode Add(string text)
        {
            // The node is added before its text is set, so the text assignment is recorded under
            // the collection's view-state tracking.
            DataTreeNode node = (DataTreeNode)this.CreateItem();
            this.Add(node);
            node.Text = text;
            return node;
        }

        /// <summary>
        /// Creates a node and sets its text and key and adds it to data tree.
        /// </summary>
        /// <param name="text">The text of the node.</param>
        /// <param name="key">The key of the node.</param>
        /// <returns>The reference of the dataTreeNode object.</returns>
        public DataTreeNode Add(string text, string key)
        {
            DataTreeNode node = (DataTreeNode)this.CreateItem();
            this.Add(node);
            node.Text = text;
            node.Key = key;
            return node;
        }

		/// <summary>
		/// Adds the given node to the collection.
		/// </summary>
        /// <param name="item">The node to add to the end of the collection.</param>
        public void Add(DataTreeNode item)
        {
            this.InternalAdd(item);

            // If ViewState tracking has not been turned on when the item is added, it will not get the events hooked up properly
            if (((System.Web.UI.IStateManager)this).IsTrackingViewState)
                this.InitializeReferences(item);
		}
		
        /// <summary>
        /// Intended for internal use only.
        /// </summary>
        protected internal override HierarchicalUIObject CreateItem()
        {
             // A collection that is not yet attached to a control creates plain nodes, so nodes
             // can be built before they are placed in a tree.
             if (this.ControlMain == null)
            {
                return new DataTreeNode();
            }

            return base.CreateItem();
		}

        /// <summary>
        /// Points the node and all of its descendants at this control, with each child owned by its
        /// own parent's collection.
        /// </summary>
        internal void InitializeReferences(DataTreeNode node)
        {
            node.ControlMain = this.ControlMain;
            node.Owner = this;
            if (node.HasChildren)
            {
                node.Nodes.ControlMain = this.ControlMain;

                // When journaling, the child list is first recorded as cleared and then each child
                // is recorded again. On replay this rebuilds the subtree in order.
                if (node.Nodes._trackingJournal)
                    node.Nodes.ViewStateJournal.AddRecord(-1, "c", null);

                foreach (DataTreeNode childNode in node.Nodes)
                {
                    node.Nodes.InitializeReferences(childNode);

                    if (node.Nodes._trackingJournal)
                        node.Nodes.ViewStateJournal.AddRecord(childNode.Index, "t", childNode);
                }
            }
        }

		/// <summary>
		/// Adds a range of items to the collection.
		/// </summary>
		/// <param name="items">Array of nodes to be added to the collection.</param>
        public void AddRange(DataTreeNode[] items)
        {
            // A null array is ignored; the items are added one at a time in array order through
            // Add.
            if (items != null)
            {
                foreach (DataTreeNode item in items)
                {
                   this.Add(item);
                }
            }
        }

		/// <summary>
		/// Inserts the specified item at the specified index.
		/// </summary>
        /// <param name="index">The index at which to insert the item.</param>
        /// <param name="item">The node to insert into the collection.</param>
        public void Insert(int index, DataTreeNode item)
        {
            this.InternalInsert(index, item);
        }

		/// <summary>
		/// Moves the given node to the specified index.
		/// </summary>
        /// <param name="item">The node to move.</param>
        /// <param name="index">The index at which to insert the item.</param>
        public void Move(DataTreeNode item, int index)
        {
            this.InternalMove(item, index);
		}

        /// <summary>
        /// Gets the position of the specified item.
        /// </summary>
        /// <param name="item">The node object used to find the index of the node.</param>
        /// <returns> The index of the item in the class.</returns>        
        public int IndexOf(DataTreeNode item)
        {
            return base.IndexOf(item);
		}

		/// <summary>
		/// Returns a value indicating whether the specified item exists int he collection.
		/// </summary>
		/// <param name="item">The node object.</param>
		/// <returns> A boolean value that shows whether the item is already in the collection.</returns>
		public bool Contains(DataTreeNode item)
		{
		    // Null never counts as contained.
		    return item == null ? false : base.Contains(item);
		}

		/// <summary>
		/// Remove the specified node from the collection.
		/// </summary>
        /// <param name="item">The node to remove from the collection.</param>
        public void Remove(DataTreeNode item)
        {
            // Removing null does nothing.
            if (item != null)
            {
                this.InternalRemove(item);
            }
		}
		#endregion

		#endregion

		#region Indexer

		/// <summary>
		/// Gets the DataTreeNode object at the specified index in the collection.
		/// </summary>
		public new DataTreeNode this[int index]
		{
			get
			{
			    return (DataTreeNode)base[index];
			}
			set
			{
                base[index] = value;
			}
		}

		#endregion

        /// <summary>
        /// Finds the node that has the specified text.
        /// </summary>
        /// <param name="text">The text attribute of the node.</param>
        /// <returns> The reference of the dataTreeNode object.</returns>
        public DataTreeNode FindNodeByText(string text)
        {
            return (DataTreeNode)this.FindNavItemByText(text);
        }
        
        /// <summary>
        /// Finds the node that has the specified value.
        /// </summary>
        /// <param name="value">The value attribute of the node.</param>
        /// <returns> The reference of the dataTreeNode object.</returns>
        public DataTreeNode FindNodeByValue(string value)
        {
            return (DataTreeNode)this.FindNavItemByValue(value);
	    }
	
        /// <summary>
        /// Finds the node that has the specified unique identifier.
        /// </summary>
        /// <param name="key">The key attribute of the node.</param>
        /// <returns> The reference of the dataTreeNode object.</returns>
        public DataTreeNode FindNodeByKey(string key)
        {
            return (DataTreeNode)this.FindNavItemByKey(key);
        }
    }
}
