namespace Infragistics.Web.UI.NavigationControls
{
	/// <summary>
	/// An instance of the DataTreeNode class used internally to represent the
	/// root node during client callbacks.
	/// </summary>
	public class CallbackParentNode : DataTreeNode
	{
	    /// <summary>
	    /// Backs the NavControl override below. The setter also updates ControlMain so the two stay
	    /// in step.
	    /// </summary>
	    private WebDataTree _dataTree;

		/// <summary>
		/// Instantiates a DataTreeNode to serve as a root node used in client callbacks.
		/// </summary>
		/// <param name="dataTree">The DataTree control the node belongs to.</param>
		public CallbackParentNode(WebDataTree dataTree)
		{	
			this._dataTree = dataTree;
        }

        /// <summary>
        /// Returns the full address of the node (invalid in callback since full hierarchy isn't represented).
        /// </summary>
        /// <seealso cref="Infragistics.Web.UI.NavigationControls.DataTreeNode" />
        protected internal override string FullAddress
        {
            get
            {
                // The callback root is not part of the rendered hierarchy, so it has an empty
                // address. Its children's addresses are built from the tree's callback node
                // address.
                return "";
            }
        }

		/// <summary>
		/// Gets an integer value identifying the level, its depth within the DataTree hierarchy.
		/// </summary>
		/// <seealso cref="Infragistics.Web.UI.NavigationControls.DataTreeNode" />
		/// <seealso cref="Infragistics.Web.UI.NavigationControls.DataTreeNodeCollection" />
		public override int Level
		{
			get
			{
				// Always 0, so the callback root is treated as top level no matter where the real
				// node sits in the tree.
				return 0;
			}
		}

		/// <summary>
		/// Gets the DataTree control to which this node belongs.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public virtual NavControl NavControl
		{
            get
            {
                return this._dataTree;
            }
            set
            {
                // The cast throws if the value is not a WebDataTree.
                this._dataTree = (WebDataTree)value;
                base.ControlMain = value;
            }
		}
	}
}
