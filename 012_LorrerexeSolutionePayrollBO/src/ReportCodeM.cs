/*
 * Holds one report-code record as a data contract, where each public property is a DataMember that
 * reads and writes one backing field with no validation, conversion or side effect. Fields
 * declared in the member region start as empty strings, zero or false. The two int arrays and
 * three strings declared next to their properties further down start as null. No member reads or
 * updates another, so there is no required call order, and a caller sets only the properties its
 * use needs.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    #region ReportCodeM

    /// <summary>
    /// Only members marked DataMember take part in serialization. The serializer builds instances
    /// without running the constructor or the field initializers, so a member absent from incoming
    /// data comes back as null, zero or false rather than an empty string.
    /// </summary>
    [DataContract]
    public class ReportCodeM
    {
        #region Private Member

        /// <summary>
        /// Has no initializer, so it starts at zero. It is stored apart from the string _LENGTH,
        /// and nothing keeps the two in step.
        /// </summary>
        int _LENG;

        /// <summary>
        /// Both bool flags start false, so a new instance reports neither option as set until a
        /// caller assigns it.
        /// </summary>
        bool _IsMultiLevelAccess = false;
        /// <summary>
        /// Starts empty rather than null, so a fresh instance can be read and concatenated without
        /// a null check.
        /// </summary>
        string _DisplayTable = "";
        bool _IsUpdateString = false;

        /// <summary>
        /// The string fields from here on start as empty strings, giving a new instance non-null
        /// text in each of them. After deserialization that holds only for values actually present
        /// in the data.
        /// </summary>
        string _HEADER = "";
        string _DESCRIPTION = "";
        string _CODE = "";
        string _DATATYPE = "";
        /// <summary>
        /// Numeric keys start at zero, which is indistinguishable from a real zero value, since
        /// nothing records whether they were assigned.
        /// </summary>
        int _ID = 0;
        string _TABLENAME = "";
        string _LENGTH = "";
        string _COUNTRY = "";
        string _USERID = "";
        string _CUSERID = "";
        string _REPORTYTPE = "";
        string _REPORTNAME = "";
        /// <summary>
        /// Both start at zero like _ID, and no range is enforced on either.
        /// </summary>
        int _SEQUENCE = 0;
        int _REPORTID = 0;
        string _ISSHARED = "";
        string _FIELDID = "";
        string _LEFTFLAG = "";
        string _COLUMNNAME = "";
        string _COLUMNDESCR = "";
        string _OPERATEFLAG = "";
        string _FIELDTYPE = "";
        string _FIELDVALUE = "";
        string _RIGHTFLAG = "";
        string _CODEFLAG = "";
        string _RELTYPE = "";
        string _WIDTH = "";
        /// <summary>
        /// Exposed through the property USERSQL, so the contract name follows the property's
        /// spelling and not this field's.
        /// </summary>
        string _UserSQL = "";
        string _COLUMNMFLAG = "";
        string _DELFLAG = "";
        string _REPORTDESCR = "";
        string _SELECTION = "";

        /// <summary>
        /// string.Empty is the same value as "", so these three start exactly like the fields
        /// above.
        /// </summary>
        string _CODETYPE = string.Empty;
        string _QUERY_TYPE = string.Empty;
        string _ISUSING = string.Empty;
        #endregion

        #region reconstructor
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public ReportCodeM()
        {

        }
        #endregion

        #region public properties

        /// <summary>
        /// Serialized under the name IsMultiLevelAccess and defaults to false on a new instance.
        /// </summary>
        [DataMember]
        public bool IsMultiLevelAccess
        {
            get
            {
                return _IsMultiLevelAccess;
            }
            set
            {
                _IsMultiLevelAccess = value;
            }

        }

        /// <summary>
        /// Holds whatever text is assigned, including null, because the setter passes the value
        /// straight through.
        /// </summary>
        [DataMember]
        public string DisplayTable
        {
            get
            {
                return _DisplayTable;
            }
            set
            {
                _DisplayTable = value;
            }
        }
        /// <summary>
        /// The contract name is IsUpdateEmptyString, taken from the property, while the field is
        /// _IsUpdateString. Renaming the field leaves the serialized form unchanged, but renaming
        /// the property changes it.
        /// </summary>
        [DataMember]
        public bool IsUpdateEmptyString
        {
            get
            {
                return _IsUpdateString;
            }
            set
            {
                _IsUpdateString = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.HEADER.
        /// </summary>
        [DataMember]
        public string HEADER
        {
            get
            {
                return _HEADER;
            }
            // No trimming or null check, so assigning null replaces the empty-string default with
            // null.
            set
            {
                _HEADER = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.DESCRIPTION.
        /// </summary>
        [DataMember]
        public string DESCRIPTION
        {
            get
            {
                return _DESCRIPTION;
            }
            set
            {
                _DESCRIPTION = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.CODE.
        /// </summary>
        [DataMember]
        public string CODE
        {
            get
            {
                return _CODE;
            }
            set
            {
                _CODE = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.DATATYPE.
        /// </summary>
        [DataMember]
        public string DATATYPE
        {
            get
            {
                return _DATATYPE;
            }
            set
            {
                _DATATYPE = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.ID.
        /// </summary>
        [DataMember]
        public int ID
        {
            get
            {
                return _ID;
            }
            // Any int is accepted, including zero and negatives.
            set
            {
                _ID = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.TABLENAME.
        /// </summary>
        [DataMember]
        public string TABLENAME
        {
            get
            {
                return _TABLENAME;
            }
            set
            {
                _TABLENAME = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.LENGTH.
        /// </summary>
        [DataMember]
        public string LENGTH
        {
            get
            {
                return _LENGTH;
            }
            // Keeps the length as text exactly as given. Nothing parses it or copies it into LENG.
            set
            {
                _LENGTH = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.LENGTH.
        /// </summary>
        [DataMember]
        public int LENG
        {
            get
            {
                return _LENG;
            }
            // Changes only _LENG. For example, setting LENG to 10 leaves LENGTH at its previous
            // text, such as "", so a reader must know which of the two members a caller filled.
            set
            {
                _LENG = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.COUNTRY.
        /// </summary>
        [DataMember]
        public string COUNTRY
        {
            get
            {
                return _COUNTRY;
            }
            set
            {
                _COUNTRY = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.USERID.
        /// </summary>
        [DataMember]
        public string USERID
        {
            get
            {
                return _USERID;
            }
            set
            {
                _USERID = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.CUSERID.
        /// </summary>
        [DataMember]
        public string CUSERID
        {
            get
            {
                return _CUSERID;
            }
            set
            {
                _CUSERID = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.REPORTYTPE.
        /// </summary>
        [DataMember]
        public string REPORTYTPE
        {
            get
            {
                return _REPORTYTPE;
            }
            // The member name is spelled REPORTYTPE, and that spelling is the contract name.
            // Correcting it would change the name used on the wire.
            set
            {
                _REPORTYTPE = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.REPORTNAME.
        /// </summary>
        [DataMember]
        public string REPORTNAME
        {
            get
            {
                return _REPORTNAME;
            }
            set
            {
                _REPORTNAME = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.SEQUENCE.
        /// </summary>
        [DataMember]
        public int SEQUENCE
        {
            get
            {
                return _SEQUENCE;
            }
            set
            {
                _SEQUENCE = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.REPORTID.
        /// </summary>
        [DataMember]
        public int REPORTID
        {
            get
            {
                return _REPORTID;
            }
            set
            {
                _REPORTID = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.ISSHARED.
        /// </summary>
        [DataMember]
        public string ISSHARED
        {
            get
            {
                return _ISSHARED;
            }
            // Stores the flag as free text, so any string is accepted and no set of allowed values
            // is enforced here.
            set
            {
                _ISSHARED = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.FIELDID.
        /// </summary>
        [DataMember]
        public string FIELDID
        {
            get
            {
                return _FIELDID;
            }
            set
            {
                _FIELDID = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.LEFTFLAG.
        /// </summary>
        [DataMember]
        public string LEFTFLAG
        {
            get
            {
                return _LEFTFLAG;
            }
            set
            {
                _LEFTFLAG = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.COLUMNNAME.
        /// </summary>
        [DataMember]
        public string COLUMNNAME
        {
            get
            {
                return _COLUMNNAME;
            }
            set
            {
                _COLUMNNAME = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.COLUMNDESCR.
        /// </summary>
        [DataMember]
        public string COLUMNDESCR
        {
            get
            {
                return _COLUMNDESCR;
            }
            set
            {
                _COLUMNDESCR = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.OPERATEFLAG.
        /// </summary>
        [DataMember]
        public string OPERATEFLAG
        {
            get
            {
                return _OPERATEFLAG;
            }
            set
            {
                _OPERATEFLAG = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.FIELDTYPE.
        /// </summary>
        [DataMember]
        public string FIELDTYPE
        {
            get
            {
                return _FIELDTYPE;
            }
            set
            {
                _FIELDTYPE = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.FIELDVALUE.
        /// </summary>
        [DataMember]
        public string FIELDVALUE
        {
            get
            {
                return _FIELDVALUE;
            }
            set
            {
                _FIELDVALUE = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.RIGHTFLAG.
        /// </summary>
        [DataMember]
        public string RIGHTFLAG
        {
            get
            {
                return _RIGHTFLAG;
            }
            set
            {
                _RIGHTFLAG = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.CODEFLAG.
        /// </summary>
        [DataMember]
        public string CODEFLAG
        {
            get
            {
                return _CODEFLAG;
            }
            set
            {
                _CODEFLAG = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.RELTYPE.
        /// </summary>
        [DataMember]
        public string RELTYPE
        {
            get
            {
                return _RELTYPE;
            }
            set
            {
                _RELTYPE = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.WIDTH.
        /// </summary>
        [DataMember]
        public string WIDTH
        {
            get
            {
                return _WIDTH;
            }
            set
            {
                _WIDTH = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.USERSQL.
        /// </summary>
        [DataMember]
        public string USERSQL
        {
            get
            {
                return _UserSQL;
            }
            // The text is stored verbatim with no escaping or checking. Whatever a caller assigns
            // is what the next reader receives.
            set
            {
                _UserSQL = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.COLUMNMFLAG.
        /// </summary>
        [DataMember]
        public string COLUMNMFLAG
        {
            get
            {
                return _COLUMNMFLAG;
            }
            set
            {
                _COLUMNMFLAG = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.DELFLAG.
        /// </summary>
        [DataMember]
        public string DELFLAG
        {
            get
            {
                return _DELFLAG;
            }
            set
            {
                _DELFLAG = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.REPORTDESCR.
        /// </summary>
        [DataMember]
        public string REPORTDESCR
        {
            get
            {
                return _REPORTDESCR;
            }
            set
            {
                _REPORTDESCR = value;
            }
        }
        /// <summary>
        /// Get or Set the tReportCode.SELECTION.
        /// </summary>
        [DataMember]
        public string SELECTION
        {
            get
            {
                return _SELECTION;
            }
            set
            {
                _SELECTION = value;
            }
        }

        /// <summary>
        /// No DataMember here sets an Order, so the serializer writes members alphabetically rather
        /// than in declaration order. Declaring these properties after the others does not change
        /// their place in the serialized form.
        /// </summary>
        [DataMember]
        public int[] SORT_AUTOID
        {
            get
            {
                // Returns the stored array itself, so a caller that changes an element changes
                // this object's data too. The value is null until assigned.
                return _SORT_AUTOID;
            }
            set
            {
                _SORT_AUTOID = value;
            }
        }
        /// <summary>
        /// Declared without an initializer, so it starts null, unlike the string fields at the top.
        /// </summary>
        private int[] _SORT_AUTOID;

        [DataMember]
        public int[] SORT_FIELDID
        {
            get
            {
                // Like SORT_AUTOID, this returns the same array reference the setter received, and
                // it is null until set. Nothing ties its length to SORT_AUTOID.
                return _SORT_FIELDID;
            }
            set
            {
                _SORT_FIELDID = value;
            }
        }
        /// <summary>
        /// Declared next to its property and starts null.
        /// </summary>
        private int[] _SORT_FIELDID;

        [DataMember]
        public string QUERYSTRING
        {
            get
            {
                return _QUERYSTRING;
            }
            set
            {
                // Stores the text as given with no parsing or checking.
                _QUERYSTRING = value;
            }
        }
        /// <summary>
        /// Starts null, not empty, so reading QUERYSTRING on a new instance yields null, unlike
        /// HEADER or USERSQL.
        /// </summary>
        private string _QUERYSTRING;

        [DataMember]
        public string PERIOD
        {
            get
            {
                // Returns null until assigned, because _PERIOD has no initializer.
                return _PERIOD;
            }
            set
            {
                _PERIOD = value;
            }
        }
        private string _PERIOD;

        [DataMember]
        public string CYCLE
        {
            get
            {
                // Returns null until assigned, for the same reason as PERIOD.
                return _CYCLE;
            }
            set
            {
                _CYCLE = value;
            }
        }
        private string _CYCLE;


        [DataMember]
        public string CODETYPE
        {
            // Starts as an empty string because _CODETYPE is initialized in the member region,
            // unlike the null-started fields just above.
            get { return _CODETYPE; }
            set { _CODETYPE = value; }
        }

        [DataMember]
        public string QUERY_TYPE
        {
            // Same pattern as CODETYPE, a plain pass-through that starts as an empty string.
            get { return _QUERY_TYPE; }
            set { _QUERY_TYPE = value; }
        }

        [DataMember]
        public string ISUSING
        {
            // Kept as text rather than a bool, so any string value is stored as given and no
            // interpretation happens in this class.
            get { return _ISUSING; }
            set { _ISUSING = value; }
        }

        #endregion
    }
    #endregion
}
