using System;

namespace AjaxControlToolkit
{
    /// <summary>
    /// Immutable once built; handlers can only read the id and url passed in.
    /// </summary>
    public class ActiveItemChangedEventArgs : EventArgs
    {
        private string _id; //contains the item id
        private string _url; //contains the item URL

        /// <summary>
        /// Instantiates an ActiveItemChangedEventArgs object
        /// </summary>
        public ActiveItemChangedEventArgs(string id, string url)
        {
            // No validation here: null or empty values reach handlers unchanged.
            _id = id;
            _url = url;
        }

        /// <summary>
        /// Gets the id of the item becoming active
        /// </summary>
        public string Id
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// Gets the url of the item becoming active
        /// </summary>
        public string Url
        {
            get
            {
                return _url;
            }
        }
    }
}
