/// <summary>
/// Summary description for ReportCodeProfileItem
/// </summary>
namespace Lorrerex.eSolution.ePayroll.Class
{
    /// <summary>
    /// Holds one report code entry: numeric ID, code, description, header, code type, data type,
    /// country and an in-use setting, each as a plain stored value.
    /// </summary>
    public class ReportCodeProfileItem
    {
        /// <summary>
        /// Returns _sCountryCode, which starts as "SG"; Country has its own field starting as
        /// "SINGAPORE", so changing one leaves the other at its default unless both are set.
        /// </summary>
        public string sCountryCode
        {
            get { return _sCountryCode; }
            set { _sCountryCode = value; }
        }
        private int iID;
        private string sCode;
        private string sDescr;
        private string sHeader;
        private string sCodeType;
        private string sDataType;
        private string sCountry = "SINGAPORE";
        private string sIsUse;
        private string _sCountryCode = "SG";

        public int ID
        {
            get { return iID; }
            set { iID = value; }
        }
        public string Code
        {
            get { return sCode; }
            set { sCode = value; }
        }
        public string Descr
        {
            get { return sDescr; }
            set { sDescr = value; }
        }
        public string Header
        {
            get { return sHeader; }
            set { sHeader = value; }
        }
        public string CodeType
        {
            get { return sCodeType; }
            set { sCodeType = value; }
        }
        public string DataType
        {
            get { return sDataType; }
            set { sDataType = value; }
        }
        public string Country
        {
            get { return sCountry; }
            set { sCountry = value; }
        }
        /// <summary>
        /// Text, not a bool; nothing here limits what is stored.
        /// </summary>
        public string IsUse
        {
            get { return sIsUse; }
            set { sIsUse = value; }
        }

    }
}
