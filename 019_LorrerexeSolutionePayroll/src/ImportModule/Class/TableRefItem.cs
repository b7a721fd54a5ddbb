/*
 * Defines table-name constants and a message text for the import module, plus three row holders.
 * Their properties are plain get/set wrappers over private fields with no checks, so defaults come
 * only from the field initializers. TableRefItem and TableRefPermItem declare the same members and
 * defaults, while TableTimeCardItems has its own members and no initializers.
 */
using System;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.ImportModule.Class
{
    public class ImportUtil
    {
        /// <summary>
        /// These match the tables queried by OpenTableDocAllowance, OpenTableDocTimeCard and
        /// OpenTableRef. Those methods spell the names out in their SQL, so changing a value here
        /// does not change those queries.
        /// </summary>
        public const string TableRefPerm = "TABLE_REFPERM";
        public const string TimeCard = "TIMECARD";
        public const string TableRef = "TABLE_REF";

        public static class MessageUtil {
            /// <summary>
            /// A static field, not a const, so code can reassign it at runtime, and every reader
            /// then sees the new text.
            /// </summary>
            public static string REQUIRED_INPUT_USERID = "User ID required.";
        }
    }

    /// <summary>
    /// Holds one record's values. Strings start as "" and numbers as 0, so most fields are never
    /// null on a new item.
    /// </summary>
    public class TableRefItem : BaseItem
    {
        private string _USERID = "";
        private string _TABLE_NAME = "";
        private string _FIELD = "";
        private double _VALUE_EE = 0.0;
        private double _VALUE_ER = 0.0;      
        private string _EMP_NO = "";
        private double _RATE = 0.0;
        private double _FREQUENCY = 0.0;
        private string _CURR_CODE = "";
        private double _EXRATE = 0.0;
        private int _ID = 0;
        private string _DOCNAME = "";
        private string _MESSAGE = "";
        private string _Working_Store = "";
        private string _TempType = "";
        private string _RATETYPE = "";
        private string _TCMAP = "";
        private string _ActFrom = "";
        /// <summary>
        /// Defaults to DateTime.Now at construction rather than DateTime.MinValue, so an unset date
        /// cannot be told apart from a real one by its value alone.
        /// </summary>
        private DateTime _Trans_Date = DateTime.Now;
        private string _Period = "";
        /// <summary>
        /// Has no initializer, so CYCLE starts null, unlike the other strings.
        /// ImportModCommonAdapter's lookups treat a null cycle like an empty one and drop the cycle
        /// filter.
        /// </summary>
        private string _Cycle;

        /// <summary>
        /// Property names are upper-case forms of their fields; WORKING_STORE, TEMPTYPE and ACTFROM
        /// map to mixed-case fields.
        /// </summary>
        public string USERID { set { _USERID = value; } get { return _USERID; } }
        public string TABLE_NAME { set { _TABLE_NAME = value; } get { return _TABLE_NAME; } }
        public string FIELD { set { _FIELD = value; } get { return _FIELD; } }
        public double VALUE_EE { set { _VALUE_EE = value; } get { return _VALUE_EE; } }
        public double VALUE_ER { set { _VALUE_ER = value; } get { return _VALUE_ER; } }
        public string EMP_NO { set { _EMP_NO = value; } get { return _EMP_NO; } }
        public double RATE { set { _RATE = value; } get { return _RATE; } }
        public double FREQUENCY { set { _FREQUENCY = value; } get { return _FREQUENCY; } }
        public string CURR_CODE { set { _CURR_CODE = value; } get { return _CURR_CODE; } }
        public double EXRATE { set { _EXRATE = value; } get { return _EXRATE; } }
        public int ID { set { _ID = value; } get { return _ID; } }
        public string DOCNAME { set { _DOCNAME = value; } get { return _DOCNAME; } }
        public string MESSAGE { set { _MESSAGE = value; } get { return _MESSAGE; } }
        public string WORKING_STORE { set { _Working_Store = value; } get { return _Working_Store; } }
        public string TEMPTYPE { set { _TempType = value; } get { return _TempType; } }       
        public string RATETYPE { set { _RATETYPE = value; } get { return _RATETYPE; } }
        public string TCMAP { set { _TCMAP = value; } get { return _TCMAP; } }
        public string ACTFROM { set { _ActFrom = value; } get { return _ActFrom; } }
        public DateTime TRANS_DATE { set { _Trans_Date = value; } get { return _Trans_Date; } }
        public string PERIOD { set { _Period = value; } get { return _Period; } }
        public string CYCLE { set { _Cycle = value; } get { return _Cycle; } }
    }

    /// <summary>
    /// Has the same members, initial values and construction-time TRANS_DATE as TableRefItem. It is
    /// a separate type rather than one derived from TableRefItem, so one cannot be passed where the
    /// other is expected.
    /// </summary>
    public class TableRefPermItem : BaseItem
    {
        private string _USERID = "";
        private string _TABLE_NAME = "";
        private string _FIELD = "";
        private double _VALUE_EE = 0.0;
        private double _VALUE_ER = 0.0;
        private string _EMP_NO = "";
        private double _RATE = 0.0;
        private double _FREQUENCY = 0.0;
        private string _CURR_CODE = "";
        private double _EXRATE = 0.0;
        private int _ID = 0;
        private string _DOCNAME = "";
        private string _MESSAGE = "";
        private string _Working_Store = "";
        private string _TempType = "";
        private string _RATETYPE = "";
        private string _TCMAP = "";
        private string _ActFrom = "";
        private DateTime _Trans_Date = DateTime.Now;
        private string _Period = "";
        /// <summary>
        /// As in TableRefItem, CYCLE starts null while the other strings start empty.
        /// </summary>
        private string _Cycle;
        public string USERID { set { _USERID = value; } get { return _USERID; } }
        public string TABLE_NAME { set { _TABLE_NAME = value; } get { return _TABLE_NAME; } }
        public string FIELD { set { _FIELD = value; } get { return _FIELD; } }
        public double VALUE_EE { set { _VALUE_EE = value; } get { return _VALUE_EE; } }
        public double VALUE_ER { set { _VALUE_ER = value; } get { return _VALUE_ER; } }
        public string EMP_NO { set { _EMP_NO = value; } get { return _EMP_NO; } }
        public double RATE { set { _RATE = value; } get { return _RATE; } }
        public double FREQUENCY { set { _FREQUENCY = value; } get { return _FREQUENCY; } }
        public string CURR_CODE { set { _CURR_CODE = value; } get { return _CURR_CODE; } }
        public double EXRATE { set { _EXRATE = value; } get { return _EXRATE; } }
        public int ID { set { _ID = value; } get { return _ID; } }
        public string DOCNAME { set { _DOCNAME = value; } get { return _DOCNAME; } }
        public string MESSAGE { set { _MESSAGE = value; } get { return _MESSAGE; } }
        public string WORKING_STORE { set { _Working_Store = value; } get { return _Working_Store; } }
        public string TEMPTYPE { set { _TempType = value; } get { return _TempType; } }
        public string RATETYPE { set { _RATETYPE = value; } get { return _RATETYPE; } }
        public string TCMAP { set { _TCMAP = value; } get { return _TCMAP; } }
        public string ACTFROM { set { _ActFrom = value; } get { return _ActFrom; } }
        public DateTime TRANS_DATE { set { _Trans_Date = value; } get { return _Trans_Date; } }
        public string PERIOD { set { _Period = value; } get { return _Period; } }
        public string CYCLE { set { _Cycle = value; } get { return _Cycle; } }
    }

    /// <summary>
    /// No field has an initializer, so strings start null, numbers at 0 and TRANS_DATE at
    /// DateTime.MinValue, unlike the empty-string and current-time defaults of the two classes
    /// above.
    /// </summary>
    public class TableTimeCardItems : BaseItem
    {
        private int _RUNSEQ;
        private string _WORKING_STORE;
        private DateTime _TRANS_DATE;
        /// <summary>
        /// The hour fields are doubles, so adding fractional hours can leave small binary rounding
        /// differences.
        /// </summary>
        private double   _TOT_HR;
        private double   _T10_HR;
        private double   _T15_HR;
        private double   _T20_HR;
        private double   _TPH_HR;
        private string _TNO_GD_ATTD;
        private string   _DOC_NAME;
        private string   _TempID;
        private string   _Period;
        private string _DynTempId;
        private string _AREA;
        private string _UserID;
        private string _ActFrom;
        private string _Cycle;
        /// <summary>
        /// Most properties keep their field's casing. Period, UserID, ActFrom and Cycle are mixed
        /// case here, while the item classes above use PERIOD and CYCLE.
        /// </summary>
        public int RUNSEQ { set { _RUNSEQ = value; } get { return _RUNSEQ; } }
        public string WORKING_STORE { set { _WORKING_STORE = value; } get { return _WORKING_STORE; } }
        public DateTime TRANS_DATE { set { _TRANS_DATE = value; } get { return _TRANS_DATE; } }
        public double TOT_HR { set { _TOT_HR = value; } get { return _TOT_HR; } }
        public double T10_HR { set { _T10_HR = value; } get { return _T10_HR; } }
        public double T15_HR { set { _T15_HR = value; } get { return _T15_HR; } }
        public double T20_HR { set { _T20_HR = value; } get { return _T20_HR; } }
        public double TPH_HR { set { _TPH_HR = value; } get { return _TPH_HR; } }
        public string TNO_GD_ATTD { set { _TNO_GD_ATTD = value; } get { return _TNO_GD_ATTD; } }
        public string DOC_NAME { set { _DOC_NAME = value; } get { return _DOC_NAME; } }
        public string TempID { set { _TempID = value; } get { return _TempID; } }
        public string Period { set { _Period = value; } get { return _Period; } }
        public string DynTempId { set { _DynTempId = value; } get { return _DynTempId; } }
        public string AREA { set { _AREA = value; } get { return _AREA; } }
        public string UserID { set { _UserID = value; } get { return _UserID; } }
        public string ActFrom { set { _ActFrom = value; } get { return _ActFrom; } }
        public string Cycle { set { _Cycle = value; } get { return _Cycle; } }
    }
}
