/*
 * Carries the details of one audited field change as plain strings: the table, the key field with
 * its value and type, the field name and type, the old and new values, and a date kept as text.
 * Each property reads and writes its own private field with no checks or conversion, so nulls,
 * empty strings and any date format pass through unchanged.
 */
using System.Data.SqlClient;

namespace Lorrerex.PayrollCore.BusinessLogic
{
    /// <summary>
    /// The object has no constructor logic and no validation. A new instance has every property
    /// null until it is set.
    /// </summary>
    public class AUDITFIELDS
    {
        private string _TABLENAME;
        private string _KEYFIELD;
        private string _KEYVALUE;
        private string _FIELD_NAME;
        /// <summary>
        /// NEW_VALUE and OLD_VALUE are stored independently, and nothing here compares them or
        /// requires them to differ.
        /// </summary>
        private string _NEW_VALUE;
        private string _OLD_VALUE;
        private string _KEY_TYPE;
        private string _FIELD_TYPE;
        /// <summary>
        /// The date is held as text, so no parsing or format check happens in this class.
        /// </summary>
        private string _DATE_CHAR;

        public string DATE_CHAR
        {
            get
            {
                return _DATE_CHAR;
            }
            set
            {
                _DATE_CHAR = value;
            }
        }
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

        public string KEYFIELD
        {
            get
            {
                return _KEYFIELD;
            }
            set
            {
                _KEYFIELD = value;
            }
        }
        public string KEYVALUE
        {
            get
            {
                return _KEYVALUE;
            }
            set
            {
                _KEYVALUE = value;
            }
        }
        public string FIELD_NAME
        {
            get
            {
                return _FIELD_NAME;
            }
            set
            {
                _FIELD_NAME = value;
            }
        }
        public string NEW_VALUE
        {
            get
            {
                return _NEW_VALUE;
            }
            set
            {
                _NEW_VALUE = value;
            }
        }

        public string OLD_VALUE
        {
            get
            {
                return _OLD_VALUE;
            }
            set
            {
                _OLD_VALUE = value;
            }
        }

        public string KEY_TYPE
        {
            get
            {
                return _KEY_TYPE;
            }
            set
            {
                _KEY_TYPE = value;
            }
        }

        public string FIELD_TYPE
        {
            get
            {
                return _FIELD_TYPE;
            }
            set
            {
                _FIELD_TYPE = value;
            }
        }
    }
}
