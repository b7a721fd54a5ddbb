/*
 * Lets tree nodes take their image URL from a data field, and decides for each node whether data
 * binding goes on into its children. PreBind looks up the ImageUrlField name as a property
 * descriptor and keeps it in a field. BindValue then reads that descriptor from each data item
 * before handing off to the base binding. ShouldBindToNextLevel checks the owning WebDataTree's
 * depth settings, Ajax mode, callback state, control state and pending client transactions. From
 * these it binds the children now, leaves them for a later callback (marking the node
 * IsEmptyParent), or stops.
 */
using System;
using System.Web.UI;
using System.Web.Util;
using System.ComponentModel;
using Infragistics.Web.UI;
using Infragistics.Web.UI.Framework;
using Infragistics.Web.UI.Framework.Data;
using Infragistics.Shared;
using Infragistics.Web.UI.Framework.Util;
using Infragistics.Services.Communications;
using Infragistics.Web.UI.NavigationControls;

namespace Infragistics.Web.UI.NavigationControls
{
    /// <summary>
    /// Captures data binding information.
    /// </summary>
    public class DataTreeNodeBinding : NavItemBinding
    {
        #region Constants
	    /// <summary>
	    /// Storage key for ImageUrlField in this object's GetValue/SetValue state.
	    /// </summary>
	    private const string ImageUrlFieldID = "node1";
        #endregion

    	#region Constructors

        /// <summary>
        /// Creates a new DataTreeNodeBinding instance.
        /// </summary>
        /// <param name="control"></param>
        public DataTreeNodeBinding(HierarchicalDataBoundControlMain control)
            : base( control )
        {
            
        }

        /// <summary>
        /// Creates a new DataTreeNodeBinding instance.
        /// </summary>
        public DataTreeNodeBinding() : base()
        {

		}
        #endregion

		#region Properties

		#region Public Properties

        /// <summary>
        /// Gets or sets the field to bind nodes to.
        /// </summary>
        [DefaultValue("")]
        [TypeConverter("System.Web.UI.Design.DataSourceViewSchemaConverter, System.Design, Version=2.0.3600.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public string ImageUrlField
        {
            get
            {
                // An unset field comes back as an empty string, which PreBind treats as no image
                // field at all.
                return this.GetValue(ImageUrlFieldID, string.Empty);
            }
            set
            {
                this.SetValue(ImageUrlFieldID, value);
            }
        }

        #endregion 
		#endregion

		#region Methods
 
        /// <summary>
        /// PreBind.
        /// </summary>
        /// <param name="descriptors"></param>
        protected override void PreBind(
            System.ComponentModel.PropertyDescriptorCollection descriptors)
        {
            base.PreBind(descriptors);

            // With no field name, the descriptor field is not touched. The lookup ignores case and
            // yields null when the data has no such property, so BindValue then sets no image.
            if (!string.IsNullOrEmpty(this.ImageUrlField))
            {
                _imageUrlDescriptor = descriptors.Find(
                    this.ImageUrlField, true);
            }
        }

        /// <summary>
        /// BindValue.
        /// </summary>
        /// <param name="webObject"></param>
        /// <param name="value"></param>
        protected override void BindValue(IDataObject webObject,
            object value)
        {
            DataTreeNode webNavItem = (DataTreeNode)webObject;

            if (_imageUrlDescriptor != null)
            {
                object tempObject = 
                    _imageUrlDescriptor.GetValue(value);
                // A null field value gives a null ImageUrl rather than an empty string. Any other
                // value is turned into text with ToString.
                webNavItem.ImageUrl = (tempObject != null) ? 
                    tempObject.ToString() : null;
            }
         
            // The base binding runs after ImageUrl is set and handles the remaining bound fields.
            base.BindValue(webObject, value);
        }

        /// <summary>
        /// Returns whether binding should occur at the next level.
        /// </summary>
        /// <param name="webObject"></param>
        /// <param name="hierarchyData"></param>
        /// <returns></returns>
        protected override bool ShouldBindToNextLevel(
            IHierarchicalDataObject webObject, IHierarchyData hierarchyData)
        {
            DataTreeNode item = (DataTreeNode)webObject;
            WebDataTree tree = (WebDataTree)item.NavControl;
            
            // This check runs for every node. For example, InitialDataBindDepth 1 with
            // InitialExpandDepth 2 throws, because it asks to expand levels that would not be
            // bound at first.
            if (tree.InitialDataBindDepth != -1 && tree.InitialExpandDepth > 
                tree.InitialDataBindDepth)
            {
                throw new Exception(SR.GetString("DT_DTNB_Exception"));
            }

            if (tree.MaxDataBindDepth > -1)
            {
                // Binding stops at MaxDataBindDepth; for example, a max of 2 binds levels 0, 1
                // and 2. A node at the limit is not marked as having unloaded children.
                if (item.Level >= tree.MaxDataBindDepth)
                {
                    item.IsEmptyParent = false;
                    return false;
                }
            }
            
            // In Ajax mode, children that exist in the data may be left unbound and loaded later.
            if (tree.EnableAjax)
            {
                IHierarchicalEnumerable tempEnum = hierarchyData.GetChildren();
                System.Collections.IEnumerator enum0 = tempEnum.GetEnumerator();

                // A data item with no children is a leaf, so nothing binds below it and
                // IsEmptyParent is left as it was.
                if (!enum0.MoveNext())
                {
                    return false;
                }

                // The node is assumed to have unloaded children until a branch below decides
                // otherwise.
                item.IsEmptyParent = true;

                // The callback should not do a databind.
                if (!tree.IsInsideCallback || !tree.IsInternalDataBinding)
                {
                    // A depth of -1 means no limit. Example with InitialDataBindDepth 3 and
                    // InitialExpandDepth 1: a level 0 node is expanded and fully loaded. Level 1
                    // and 2 nodes are bound but collapsed and still marked IsEmptyParent. Level 3
                    // nodes fall to the else branch.
                    if (tree.InitialDataBindDepth == -1 || 
                        tree.InitialDataBindDepth > item.Level) 
                    {
                        if (item.Level < tree.InitialExpandDepth)
                        {
                            item.Expanded = true;
                            item.IsEmptyParent = false;
                        }
                        else
                        {
                            item.Expanded = false;
                            item.IsEmptyParent = true;
                        }

                        return true;
                    }
                    else
                    {
						// Beyond the initial bind depth, children bind only if the node was
						// recorded as expanded, either in control state or in a pending client
						// expand transaction.
						object stateTemp = tree.ControlState;

                        if (stateTemp != null)
                        {
                            // Control state is read as a Pair whose First is a list of (node
                            // address, expanded flag) pairs, matched against FullAddress.
                            System.Web.UI.Pair stateTempPair = (System.Web.UI.Pair)stateTemp;
                            System.Collections.Generic.List<System.Web.UI.Pair> stateTempPairList = (System.Collections.Generic.List<System.Web.UI.Pair>)stateTempPair.First;
                            foreach (System.Web.UI.Pair stateTempPair2 in stateTempPairList)
                            {
                                if (item.FullAddress == (string)stateTempPair2.First && (bool)stateTempPair2.Second)
                                    return true;
                            }

                            // When expandchildren or expandancestors is called on a node, we don't want to do a callback for those child nodes.
                            // We hold off on binding them for a callback.  The initial load, on the sync load, we will expandchildren.  
                            Infragistics.Web.UI.Framework.DataTreeBot extBot = ( ((IControlMain)tree).RunBot as Infragistics.Web.UI.Framework.DataTreeBot);
                            if (extBot.TransactionListsInternal != null)
                            {
                                // Element 1 of the transaction lists holds an array whose first
                                // entry is a dictionary. Each value in it is an array of node
                                // address, mutator type and action.
                                object[] runBotTransactionLists = (object[])extBot.TransactionListsInternal[1];
                                System.Collections.Generic.Dictionary<string, object> clientTransactionList = (System.Collections.Generic.Dictionary<string, object>)runBotTransactionLists[0];
                                foreach (System.Collections.Generic.KeyValuePair<string, object> keyValueTransactions in clientTransactionList)
                                {
                                    object[] transaction = (object[])keyValueTransactions.Value;
                                    string transactionListNodeId = (string)transaction[0];
                                    int transactionListType = (int)transaction[1]; // 9 == ExpandChildren/Ancestors/ExpandToLevel
                                    if (transactionListType == (int)NavMutatorType.DataTreeExpandStateChange && item.FullAddress == transactionListNodeId)
                                    {
                                        int transactionListEvalType = (int)transaction[2]; //0 = Collapse, 1=Expand
                                        // Only an expand action causes binding; a collapse leaves
                                        // the children deferred.
                                        if(transactionListEvalType == 1)
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }

                        // The children wait for a client callback, and IsEmptyParent stays true so
                        // the node can still be expanded.
                        return false;
                    }
                }
                else
                {
                    // During the tree's own databinding inside a callback, this level is not bound
                    // from here.
                    return false;
                }

            }
            else
            {
                // Without Ajax, every level with children is bound, subject only to
                // MaxDataBindDepth. Levels above InitialExpandDepth start expanded, so
                // InitialExpandDepth 2 expands levels 0 and 1.
                if (tree.InitialExpandDepth > 0 && item.Level < tree.InitialExpandDepth)
                {
                    item.Expanded = true;
                }

                return true;
            }
        }
		#endregion

		#region Events

		#region Event Handlers
		#endregion
		
		#endregion

        #region Data members

        // Bound properties
        /// <summary>
        /// Intended for internal use only.
        /// </summary>
        private System.ComponentModel.PropertyDescriptor _imageUrlDescriptor;
        #endregion Data members

    }
}
