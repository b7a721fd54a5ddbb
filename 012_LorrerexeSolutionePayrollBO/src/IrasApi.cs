/*
 * Three data-contract classes that only carry values: each property reads and writes a private
 * field, and every public property is a DataMember so a DataContract serializer can move it across
 * a boundary. IrasApi owns one IrasApiLog, created in its constructor and reached through apiLog,
 * so a caller can fill the log alongside the main record. IrasApiDetail stands alone; with IrasApi
 * it shares only the RECORDID and DOCUMENTID names and types. No member validates input, so any
 * value, including a null string, is stored as given.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// With no Name or Namespace given, the contract name is the class name and its namespace comes
    /// from the CLR namespace, so renaming or moving the class changes the contract the other side
    /// must match.
    /// </summary>
    [DataContract()]
    public class IrasApi
    {
        /// <summary>
        /// The constructor fills this, so a newly built IrasApi never has a null log; DataContract
        /// deserialization runs neither constructors nor field initializers, so a deserialized
        /// instance holds whatever the payload carried, or null if apiLog was absent.
        /// </summary>
        private IrasApiLog m_apiLog;
        private int _RECORDID = 0;
        private string _REVISION = string.Empty;
        private string _RCB_NO = string.Empty;
        private string _COMPANY_CODE = string.Empty;
        private string _YEAR = string.Empty;
        private string _BATCH = string.Empty;
        private string _DOCUMENT_IND = string.Empty;
        private string _DOCUMENTID = string.Empty;
        private string _DOCUMENTDATA = string.Empty;
        private string _SUB_STATUS = string.Empty;
        private string _IRAS_STATUSCODE = string.Empty;
        private string _IRAS_MESSAGE = string.Empty;
        private string _USERID = string.Empty;
        /// <summary>
        /// new DateTime() equals DateTime.MinValue, so an untouched SUB_DATE reads as MinValue;
        /// comparing against DateTime.MinValue tells whether anything other than the default was
        /// assigned.
        /// </summary>
        private DateTime _SUB_DATE = new DateTime();
        private int _TOTAL = 0;
        private string _USER_IC = string.Empty;
        private string _USER_ICTYPE = string.Empty;
        private string _ORGANIZATIONID = string.Empty;
        private string _ORGANIZATIONTYPE = string.Empty;
        private bool _ISMCO = false;
        private string _ApiType = string.Empty;
        /// <summary>
        /// Unlike every other string field in IrasApi, this starts as "F" rather than empty, so a
        /// caller that never sets ByPass still sends "F"; a deserialized instance lacking the
        /// member gets null instead, because initializers are skipped.
        /// </summary>
        private string _ByPass = "F";
        /// <summary>
        /// Both default to 0 and are stored without checks, so nothing here keeps Start &lt;= End
        /// or either value non-negative; callers using them as a range must check that themselves.
        /// </summary>
        private int _start = 0;
        private int _end = 0;
        private string m_CorpassAccessToken = string.Empty;
        /// <summary>
        /// Proxy settings
        /// </summary>
        private string _ProxyDomain = string.Empty;
        private string _ProxyUser = string.Empty;
        private string _ProxyPassword = string.Empty;



        /// <summary>
        /// Only the log is allocated here; the other fields already hold their initializer
        /// defaults, e.g. RECORDID 0, ISMCO false, ByPass "F" and empty strings.
        /// </summary>
        public IrasApi()
        {
            this.m_apiLog = new IrasApiLog();
        }

        /// <summary>
        /// The setter accepts null and replaces the instance made by the constructor, so after
        /// apiLog = null any read such as apiLog.STATUS throws NullReferenceException.
        /// </summary>
        [DataMember()]
        public IrasApiLog apiLog
        {
            get
            {
                return this.m_apiLog;
            }
            set
            {
                this.m_apiLog = value;
            }
        }

        #region IE3-Start-End

        [DataMember()]
        public int Start
        {
            get
            {
                return this._start;
            }
            set
            {
                this._start = value;
            }
        }

        [DataMember()]
        public int End
        {
            get
            {
                return this._end;
            }
            set
            {
                this._end = value;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Without a Name argument each DataMember is serialized under its property name, so
        /// renaming RECORDID changes the wire format; with no Order set, members are written
        /// alphabetically, so moving a property within this file does not change the output order.
        /// </summary>
        [DataMember()]
        public int RECORDID
        {
            get
            {
                return _RECORDID;
            }
            set
            {
                _RECORDID = value;
            }
        }

        [DataMember()]
        public string COMPANY_CODE
        {
            get
            {
                return _COMPANY_CODE;
            }
            set
            {
                _COMPANY_CODE = value;
            }
        }

        /// <summary>
        /// YEAR is text, as is IrasApiLog.IrasYear, so values are compared as strings and leading
        /// zeros or padding are kept exactly as set.
        /// </summary>
        [DataMember()]
        public string YEAR
        {
            get
            {
                return _YEAR;
            }
            set
            {
                _YEAR = value;
            }
        }

        [DataMember()]
        public string BATCH
        {
            get
            {
                return _BATCH;
            }
            set
            {
                _BATCH = value;
            }
        }

        [DataMember()]
        public string DOCUMENT_IND
        {
            get
            {
                return _DOCUMENT_IND;
            }
            set
            {
                _DOCUMENT_IND = value;
            }
        }

        [DataMember()]
        public string DOCUMENTID
        {
            get
            {
                return _DOCUMENTID;
            }
            set
            {
                _DOCUMENTID = value;
            }
        }

        [DataMember()]
        public string DOCUMENTDATA
        {
            get
            {
                return _DOCUMENTDATA;
            }
            set
            {
                _DOCUMENTDATA = value;
            }
        }

        [DataMember()]
        public string SUB_STATUS
        {
            get
            {
                return _SUB_STATUS;
            }
            set
            {
                _SUB_STATUS = value;
            }
        }

        [DataMember()]
        public string IRAS_STATUSCODE
        {
            get
            {
                return _IRAS_STATUSCODE;
            }
            set
            {
                _IRAS_STATUSCODE = value;
            }
        }

        [DataMember()]
        public string IRAS_MESSAGE
        {
            get
            {
                return _IRAS_MESSAGE;
            }
            set
            {
                _IRAS_MESSAGE = value;
            }
        }

        [DataMember()]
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

        [DataMember()]
        public DateTime SUB_DATE
        {
            get
            {
                return _SUB_DATE;
            }
            set
            {
                _SUB_DATE = value;
            }
        }

        [DataMember()]
        public int TOTAL
        {
            get
            {
                return _TOTAL;
            }
            set
            {
                _TOTAL = value;
            }
        }

        [DataMember()]
        public string USER_IC
        {
            get
            {
                return _USER_IC;
            }
            set
            {
                _USER_IC = value;
            }
        }

        [DataMember()]
        public string USER_ICTYPE
        {
            get
            {
                return _USER_ICTYPE;
            }
            set
            {
                _USER_ICTYPE = value;
            }
        }

        /// <summary>
        /// Defaults to false, so after serialization an unset value and an explicit false cannot be
        /// told apart.
        /// </summary>
        [DataMember()]
        public bool ISMCO
        {
            get
            {
                return _ISMCO;
            }
            set
            {
                _ISMCO = value;
            }
        }

        [DataMember()]
        public string CorpassAccessToken
        {
            get
            {
                return m_CorpassAccessToken;
            }
            set
            {
                m_CorpassAccessToken = value;
            }
        }

        [DataMember()]
        public string ApiType
        {
            get
            {
                return _ApiType;
            }
            set
            {
                _ApiType = value;
            }
        }

        [DataMember()]
        public string ByPass
        {
            get
            {
                return _ByPass;
            }
            set
            {
                _ByPass = value;
            }
        }

        [DataMember()]
        public string ProxyDomain
        {
            get
            {
                return _ProxyDomain;
            }
            set
            {
                _ProxyDomain = value;
            }
        }
        [DataMember()]
        public string ProxyUser
        {
            get
            {
                return _ProxyUser;
            }
            set
            {
                _ProxyUser = value;
            }
        }
        [DataMember()]
        public string ProxyPassword
        {
            get
            {
                return _ProxyPassword;
            }
            set
            {
                _ProxyPassword = value;
            }
        }

        #endregion

        /// <summary>
        /// REVISION and RCB_NO sit outside the Properties region but carry the same attribute, so
        /// they serialize like the rest; regions have no effect on serialization.
        /// </summary>
        [DataMember()]
        public string REVISION {
            get { return _REVISION; }
            set { _REVISION = value; }
        }

        [DataMember()]
        public string RCB_NO {
            get { return _RCB_NO; }
            set { _RCB_NO = value; }
        }

    }

    /// <summary>
    /// Every field is initialized, so a new log has empty strings, ID 0 and both date fields at
    /// DateTime.MinValue until a caller assigns them.
    /// </summary>
    [DataContract()]
    public class IrasApiLog
    {
        private string m_STATUS = String.Empty;
        private string m_USER_ID = String.Empty;
        private string m_ARGUMENT = String.Empty;
        private DateTime m_RUN_DATETIME = new DateTime();
        /// <summary>
        /// RUN_DATETIME and COMPLETE_DATETIME are independent; nothing keeps completion at or after
        /// the run, so COMPLETE_DATETIME - RUN_DATETIME with completion unset gives a large
        /// negative TimeSpan.
        /// </summary>
        private DateTime m_COMPLETE_DATETIME = new DateTime();
        private string m_MSG = String.Empty;
        private string m_IrasYear = string.Empty;
        private string m_SubmissionStatus = string.Empty;
        private int m_ID = 0;
        public IrasApiLog()
        {
        }

        [DataMember()]
        public int ID
        {
            get
            {
                return this.m_ID;
            }
            set
            {
                this.m_ID = value;
            }
        }

        [DataMember()]
        public string STATUS
        {
            set
            {
                this.m_STATUS = value;
            }
            get
            {
                return this.m_STATUS;
            }
        }

        [DataMember()]
        public string SubmissionStatus
        {
            set
            {
                this.m_SubmissionStatus = value;
            }
            get
            {
                return this.m_SubmissionStatus;
            }
        }

        [DataMember()]
        public string IrasYear
        {
            set
            {
                this.m_IrasYear = value;
            }
            get
            {
                return this.m_IrasYear;
            }
        }

        [DataMember()]
        public string USER_ID
        {
            set
            {
                this.m_USER_ID = value;
            }
            get
            {
                return this.m_USER_ID;
            }
        }

        [DataMember()]
        public string ARGUMENT
        {
            set
            {
                this.m_ARGUMENT = value;
            }
            get
            {
                return this.m_ARGUMENT;
            }
        }

        [DataMember()]
        public DateTime RUN_DATETIME
        {
            set
            {
                this.m_RUN_DATETIME = value;
            }
            get
            {
                return this.m_RUN_DATETIME;
            }
        }

        [DataMember()]
        public DateTime COMPLETE_DATETIME
        {
            set
            {
                this.m_COMPLETE_DATETIME = value;
            }
            get
            {
                return this.m_COMPLETE_DATETIME;
            }
        }

        [DataMember()]
        public string MSG
        {
            set
            {
                this.m_MSG = value;
            }
            get
            {
                return this.m_MSG;
            }
        }

    }

    [DataContract()]
    public class IrasApiDetail
    {
        /// <summary>
        /// AUTO_INC defaults to 0 like RECORDID, and the class never assigns it, so it stays 0
        /// until a caller sets it.
        /// </summary>
        private int _AUTO_INC = 0;
        private int _RECORDID = 0;
        private string _EMPCODE = string.Empty;
        private string _ID = string.Empty;
        private string _ACTIVE = string.Empty;
        private string _DOCUMENTID = string.Empty;

        #region Properties
        [DataMember()]
        public int AUTO_INC
        {
            get
            {
                return _AUTO_INC;
            }
            set
            {
                _AUTO_INC = value;
            }
        }

        [DataMember()]
        public int RECORDID
        {
            get
            {
                return _RECORDID;
            }
            set
            {
                _RECORDID = value;
            }
        }

        [DataMember()]
        public string EMPCODE
        {
            get
            {
                return _EMPCODE;
            }
            set
            {
                _EMPCODE = value;
            }
        }

        /// <summary>
        /// ID here is a string while IrasApiLog.ID is an int, so the two cannot be compared or
        /// mapped directly.
        /// </summary>
        [DataMember()]
        public string ID
        {
            get
            {
                return _ID;
            }
            set
            {
                _ID = value;
            }
        }

        [DataMember()]
        public string ACTIVE
        {
            get
            {
                return _ACTIVE;
            }
            set
            {
                _ACTIVE = value;
            }
        }

        [DataMember()]
        public string DOCUMENTID
        {
            get
            {
                return _DOCUMENTID;
            }
            set
            {
                _DOCUMENTID = value;
            }
        }
        #endregion

        /// <summary>
        /// All fields rely on their initializers: 0 for the two ints and string.Empty for the four
        /// strings.
        /// </summary>
        public IrasApiDetail()
        {
        }

    }

}
