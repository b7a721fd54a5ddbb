/*
 * Holds one back-pay entry as six plain string properties with no validation, defaults or logic.
 */
namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class BackPayItem
    {

        #region BACKPAY
        /// <summary>
        /// The key is kept as a string, not a number, so any key format passes through unchanged.
        /// </summary>
        private string _ID;
        public string ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _PAYCODE;
        public string PAYCODE
        {
            get { return _PAYCODE; }
            set { _PAYCODE = value; }
        }
        private string _DESCRIPTION;
        public string DESCRIPTION
        {
            get { return _DESCRIPTION; }
            set { _DESCRIPTION = value; }
        }
        private string _GROUP;
        public string GROUP
        {
            get { return _GROUP; }
            set { _GROUP = value; }
        }
        private string _EXCLUDEFROM;
        public string EXCLUDEFROM
        {
            get { return _EXCLUDEFROM; }
            set { _EXCLUDEFROM = value; }
        }
        private string _Database;
        public string Database
        {
            get { return _Database; }
            set { _Database = value; }
        }
        #endregion


        /// <summary>
        /// Sets nothing, so every property stays null until the caller assigns it.
        /// </summary>
        public BackPayItem()
        {
        }
    }
}
