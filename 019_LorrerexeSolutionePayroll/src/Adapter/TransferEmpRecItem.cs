/*
 * Holds the settings for one item as plain get/set properties over private fields. No property
 * runs any logic or checks, so callers set whatever subset they need and read back exactly what
 * they stored.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public class TransferEmpRecItem
    {
        /// <summary>
        /// Of all these fields, only _DBNAME gets an initial value. Every other string field and
        /// _EFFDATE start as null, and both bools start as false, so code reading an unset property
        /// must expect null or false.
        /// </summary>
        private string _TBLNAME;
        private string _DBNAME = string.Empty;
        private string _SOURCEDB;
        private string _DESTINATIONDB;
        private string _COLUMNNAME;
        private string _SOURCEEMPNO;
        private string _DESTINATIONEMPNO;
        private bool _ISPAYROLLTRX;
        private bool _ISCFALC;
        private string _CODE;
        /// <summary>
        /// Typed as object rather than a date, so it can hold any value, null included. Readers
        /// must cast it to whatever type the writer stored.
        /// </summary>
        private object _EFFDATE;
        private string _DESTINATION_COMPANY;
        private string _COUNTRY;
        private string _FROMPERIOD;
        private string _TOPERIOD;
        private string _USERID;
        private string _PERIOD;
        private string _CYCLE;
        private string _EmployeeField;

        /// <summary>
        /// These four fields back the properties that have no type-letter prefix. Like the fields
        /// above, they start as null until set.
        /// </summary>
        private string _parentTableName;
        private string _MyLinkColumnToParent;
        private string _IdenttityColumn;
        /// <summary>
        /// Stored verbatim as a string. Any meaning it has is applied by whatever code reads
        /// ConditionQuery.
        /// </summary>
        private string _conditionQuery;
        public string DBNAME
        {
            // Returns string.Empty, not null, until a caller explicitly assigns null.
            get { return _DBNAME; }
            set { _DBNAME = value; }
        }

        public string sTBLNAME
        {
            get { return _TBLNAME; }
            set { _TBLNAME = value; }
        }

        public string sSOURCEDB
        {
            get { return _SOURCEDB; }
            set { _SOURCEDB = value; }
        }

        public string sDESTINATIONDB
        {
            get { return _DESTINATIONDB; }
            set { _DESTINATIONDB = value; }
        }

        public string sCOLUMNNAME
        {
            get { return _COLUMNNAME; }
            set { _COLUMNNAME = value; }
        }

        public string sSOURCEEMPNO
        {
            get { return _SOURCEEMPNO; }
            set { _SOURCEEMPNO = value; }
        }

        public string sDESTINATIONEMPNO
        {
            get { return _DESTINATIONEMPNO; }
            set { _DESTINATIONEMPNO = value; }
        }

        public bool bISPAYROLLTRX
        {
            get { return _ISPAYROLLTRX; }
            set { _ISPAYROLLTRX = value; }
        }

        public bool bISCFALC
        {
            get { return _ISCFALC; }
            set { _ISCFALC = value; }
        }

        public string sCODE
        {
            get { return _CODE; }
            set { _CODE = value; }
        }

        /// <summary>
        /// dEFFDATE hands back the same reference it was given, with no conversion in either
        /// direction.
        /// </summary>
        public object dEFFDATE
        {
            get { return _EFFDATE; }
            set { _EFFDATE = value; }
        }

        public string sDESTINATION_COMPANY
        {
            get { return _DESTINATION_COMPANY; }
            set { _DESTINATION_COMPANY = value; }
        }

        public string sCOUNTRY
        {
            get { return _COUNTRY; }
            set { _COUNTRY = value; }
        }

        public string sFROMPERIOD
        {
            get { return _FROMPERIOD; }
            set { _FROMPERIOD = value; }
        }

        public string sTOPERIOD
        {
            get { return _TOPERIOD; }
            set { _TOPERIOD = value; }
        }

        public string sUSERID
        {
            get { return _USERID; }
            set { _USERID = value; }
        }

        public string sPERIOD
        {
            get { return _PERIOD; }
            set { _PERIOD = value; }
        }

        public string sCYCLE
        {
            get { return _CYCLE; }
            set { _CYCLE = value; }
        }

        public string EmployeeField
        {
            get { return _EmployeeField; }
            set { _EmployeeField = value; }
        }

        public string ParentTableName
        {
            get { return _parentTableName; }
            set { _parentTableName = value; }
        }

        public string MyLinkColumnToParent
        {
            get { return _MyLinkColumnToParent; }
            set { _MyLinkColumnToParent = value; }
        }

        public string IdenttityColumn
        {
            get { return _IdenttityColumn; }
            set { _IdenttityColumn = value; }
        }

        /// <summary>
        /// ConditionQuery is stored and returned as-is; nothing here parses or combines it with the
        /// other properties.
        /// </summary>
        public string ConditionQuery
        {
            get { return _conditionQuery; }
            set { _conditionQuery = value; }
        }




    }
}
