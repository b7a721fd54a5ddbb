using System.Collections;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.Web.UI.Framework.Data;
using Infragistics.Web.UI.GridControls;


namespace Infragistics.Web.UI.GridControls
{
    /// <summary>
    /// Represents a DataBot for the WebHierarchicalDataGrid.
    /// </summary>
    public class HierarchicalGridEnumDataBot : EnumHierarchicalDataBot
    {
        #region Members

        private WebHierarchicalDataGrid _mainGrid;
        private Dictionary<string, string> _keyFields;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs an instance of the <see cref="HierarchicalGridEnumDataBot"/> class.
        /// </summary>
        /// <param name="control">The grid control.</param>
        /// <param name="data">The data to bind.</param>
        /// <param name="keyFields">The key fields of the data.</param>
        /// <param name="dataBindingManager">The data binding manager.</param>
        public HierarchicalGridEnumDataBot(WebControl control, object data, Dictionary<string, string> keyFields, DataBindingManager dataBindingManager)
            : base(control, new WHDGListHierarchicalEnumerable((IEnumerable)data, keyFields), dataBindingManager)
        {
            // The cast throws InvalidCastException when the control is not a
            // WebHierarchicalDataGrid.
            _mainGrid = (WebHierarchicalDataGrid)control;
            // The same key field map goes to the base wrapper and to GetData, so both resolve
            // parent and child links alike.
            _keyFields = keyFields;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the data based on the the specified dataPath.
        /// </summary>
        /// <param name="dataPath">The data path.</param>
        /// <returns>The child data for the path, or null if the path is empty.</returns>
        public override IHierarchicalEnumerable GetData(string dataPath)
        {
            // A null or empty path returns null, not an empty collection, so callers must check
            // for null before enumerating.
            if (string.IsNullOrEmpty(dataPath))
                return null;

            // The wrapper is rebuilt from this.Data on each call rather than cached, so a lookup
            // always reflects the data the bot currently holds.
            var _rootData = new WHDGListHierarchicalEnumerable(this.Data, _keyFields);
            return new WHDGListNode(_rootData, dataPath).GetChildren();
        }

        #endregion
    }
}
