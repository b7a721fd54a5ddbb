using System.ComponentModel;
using System.Web.UI;
using System.Linq;
using System.Collections.Generic;
using WC = System.Web.UI.WebControls;
using Infragistics.Web.UI.Framework;


namespace Infragistics.Web.UI.NavigationControls
{
    /// <summary>
    /// Represents a collection of <see cref="ExplorerBarItem"/> objects.
    /// </summary>
    public class ExplorerBarItemCollection : ExplorerBarItemBaseCollection
    {
        /// <summary>
        /// Initializes a new <see cref="ExplorerBarItemCollection"/>
        /// </summary>
        public ExplorerBarItemCollection(ExplorerBarItemBase owner)
        {
            // Stored in the base field and read back through Owner, which yields null if the
            // stored owner is not an ExplorerBarItemBase.
            this._owner = owner;
        }

        /// <summary>
        /// Gets the <see cref="ExplorerBarItem"/> which is the owner of this collection.
        /// </summary>
        [Browsable(false)]
        public ExplorerBarItemBase Owner
		{
			get
            {
                // Every add and remove goes through this owner's TreeNode, so a collection without
                // an owner fails on first use.
                return this._owner as ExplorerBarItemBase;
            }
		}

        /// <summary>
        /// Gets or sets the <see cref="ExplorerBarItem"/> at the specified index.
        /// </summary>
        public new ExplorerBarItem this[int index]
        {
            // The cast throws InvalidCastException if the slot holds an item that is not an
            // ExplorerBarItem.
            get { return (ExplorerBarItem)base[index]; }
            // Only the user collection changes here; the owner's tree nodes are left as they were,
            // so the two lists can drift apart.
            set { base[index] = value; }
        }

        /// <summary>
        /// Adds a <see cref="ExplorerBarItem"/> to the collection.
        /// </summary>
        /// <param name="item">An <see cref="ExplorerBarItem"/> to be added to the collection.</param>
        public void Add(ExplorerBarItem item)
        {
            
            //first add the child items to the top level and control hierarchies
			this.Owner.TreeNode.Nodes.Add(item.TreeNode);

            

            //finally add them to their user collection (the item's .Items collection)
            base.Add(item);


        }

        /// <summary>
        /// Adds an <see cref="ExplorerBarItem"/> to the collection.
        /// </summary>
        /// <param name="text">The text to display.</param>
        /// <returns>The added <see cref="ExplorerBarItem"/>.</returns>
        public ExplorerBarItem Add(string text)
        {
            // Every Add overload ends in Add(ExplorerBarItem), so items added any way are joined
            // to the tree as well as the list.
            ExplorerBarItem item = new ExplorerBarItem(text);
            this.Add(item);
            return item;
        }

        /// <summary>
        /// Adds an <see cref="ExplorerBarItem"/> to the collection.
        /// </summary>
        /// <param name="text">The text to display.</param>
        /// <param name="value">The value associated with the item when posted back to the server.</param>
        /// <returns>The added <see cref="ExplorerBarItem"/>.</returns>
        public ExplorerBarItem Add(string text, string value)
        {
            ExplorerBarItem item = new ExplorerBarItem(text, value);
            this.Add(item);
            return item;
        }

        /// <summary>
        /// Adds an <see cref="ExplorerBarItem"/> to the collection.
        /// </summary>
        /// <param name="text">The text to display.</param>
        /// <param name="value">The value associated with the item when posted back to the server.</param>
        /// <param name="navigateUrl">The URL for the hyperlink.</param>
        /// <param name="imageUrl">The link to an image to display in the item.</param>
        /// <returns>The added <see cref="ExplorerBarItem"/>.</returns>
        /// <remarks>
        ///The value passed in to the <paramref name="imageUrl" /> can be
        /// any of the following.<br />
        ///<br />
        ///• An absolute path to the image	
        ///<br />
        ///• A path relative to the current page, or a consistent root-relative path.<br />
        ///
        /// </remarks>
        public ExplorerBarItem Add(string text, string value, string navigateUrl, string imageUrl)
        {
            ExplorerBarItem item = new ExplorerBarItem(text, value, navigateUrl, imageUrl);
            this.Add(item);
            return item;
        }

        #region Overrides

        #region Remove

        /// <summary>
        /// Removes the first occurence of a specified item from the collection.
        /// </summary>
        public override bool Remove(ExplorerBarItemBase item)
        {
            // The tree node is removed first so the rendered hierarchy drops the item even if the
            // base removal reports false.
            this.Owner.TreeNode.Nodes.Remove(item.TreeNode);
            return base.Remove(item);
        }

        #endregion

        #endregion

        #region Internal Methods

        /// <summary>
        /// Used while nodes are data bound; by then the tree node is already under its parent, so
        /// adding it to the tree again would duplicate it.
        /// </summary>
        internal void AddOnNodeBound(ExplorerBarItem item)
        {
            //only added the subitems to the user collection (this occurs when nodes are bound)
            base.Add(item);
        }

        #endregion
    }
}
