using System;

namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Event arguments for 'Paging' behavior's 'PageIndexChanging' event.
    /// </summary>
    public class PagingEventArgs : EventArgs
    {
        /// <summary>
        /// Defaults to -1 but the constructor always overwrites it, so callers always get the value
        /// they passed in.
        /// </summary>
        private int _oldPageIndex = -1;
        public PagingEventArgs(int oldPageIndex) 
        {
            _oldPageIndex = oldPageIndex;
        }

        /// <summary>
        /// This property returns Old Page Index.
        /// </summary>
        public int OldPageIndex {
            get { return _oldPageIndex; }
        }
    }

}
