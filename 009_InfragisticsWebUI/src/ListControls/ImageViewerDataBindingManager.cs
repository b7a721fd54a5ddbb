using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.Framework.Data;
using Infragistics.Web.UI.Framework;

namespace Infragistics.Web.UI.ListControls
{
	/// <summary>
    /// Describes how <see cref="ImageViewerItem"/> objects will be databound.
    /// </summary>
    public class ImageViewerDataBindingManager : DataBindingManager
    {
        /// <summary>
        /// This stays null when the control passed in is not a WebImageViewer, and every hook below
        /// dereferences it.
        /// </summary>
        WebImageViewer _imageViewer = null;
        

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="control"></param>
        public ImageViewerDataBindingManager(WebControl control)
            : base(control)
        {
            // The "as" cast gives null rather than throwing when the control is another type.
            _imageViewer = control as WebImageViewer;
        }
        
        /// <summary>
        /// Hook for the provider to create a new IDataObject
        /// </summary>
        /// <param name="collection">The collection to add the object to.</param>
        /// <returns>An instance of <see cref="IDataObject"/></returns>
        protected internal override IDataObject CreateWebObject(IList collection)
        {
			// The viewer creates the item, and the binding manager adds it to the collection it
			// was given. If that collection is not an ImageItemCollection, col is null.
			ImageItemCollection col = collection as ImageItemCollection;
			CollectionUIObject item = _imageViewer.CallCreateItem();
			col.Add(item as ImageItem);

            // The same instance that was just added to the collection is returned as the data
            // object to be filled.
            return item as IDataObject;
        }

        /// <summary>
        /// Hook for the provider to create a new IList
        /// </summary>
        /// <param name="parent">IDataObject</param>
        /// <returns></returns>
        protected internal override IList CreateCollection(IDataObject parent)
        {
			// There is no separate child collection. Whatever the parent is, binding always fills
			// the viewer's own Items.
			return _imageViewer.Items;
        }

        /// <summary>
        ///  Hook for the provider to call the CallOnItemBound
        /// </summary>
        /// <param name="dataObject"></param>
        protected internal override void OnItemBound(IDataObject dataObject)
        {
			// Wraps the bound item so that the viewer can raise its item-bound event with it.
			ImageItemEventArgs args = new ImageItemEventArgs(dataObject as ImageItem);
			_imageViewer.CallOnItemBound(args);
            
        }

		/// <summary>
        /// This method is used to get the default binding of the control.
        /// </summary>
        /// <returns>Returns the control's default <see cref="DataBinding"/>. This will be used if the <see cref="WebDataBindingMode"/> 
        /// is set to Auto.</returns>
        public override DataBinding GetDefaultBinding()
        {
			// This binding is used when the binding mode is Auto.
			return _imageViewer.ImageItemBinding;
			
        }
	}
}
