/*
 * Bundles two integer ids, three DataTables and three strings into one object, where each property
 * reads and writes a single private field with no checks. Nothing is computed or loaded here;
 * callers fill and read the values. Any field not yet set keeps its default, 0 for the ints and
 * null for the tables and strings. No property depends on another, so they can be set in any
 * order.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Web.Services.Protocols;
using EpayrollServiceLibrary;
using System.Runtime.CompilerServices;


namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public class BackupVars
    {

        /// <summary>
        /// Both ids start at 0, so a 0 cannot be told apart from an id that was never assigned.
        /// </summary>
        private int _SELECTED_ID;
        private int _BACKUP_NAME_SELECTED_ID;

        private DataTable _BACKUP_NAMES;
        private DataTable _BACKUP_TABLES;
        private DataTable _BACKUP_MAIN;

        private string _BACKUP_NAME;
        private string _BACKUP_LIST;
        private string _DDL_BACKUPNAME_VAL;


        public int SELECTED_ID
        {
            get
            {
                return _SELECTED_ID;
            }
            set
            {
                _SELECTED_ID = value;
            }
        }

        public int BACKUP_NAME_SELECTED_ID
        {
            get
            {
                return _BACKUP_NAME_SELECTED_ID;
            }
            set
            {
                _BACKUP_NAME_SELECTED_ID = value;
            }
        }




        /// <summary>
        /// The setter keeps the DataTable reference it is given, so later changes to that table
        /// elsewhere also show through BACKUP_NAMES.
        /// </summary>
        public DataTable BACKUP_NAMES
        {
            get
            {
                return _BACKUP_NAMES;
            }
            set
            {
                _BACKUP_NAMES = value;
            }
        }

        public DataTable BACKUP_TABLES
        {
            get
            {
                return _BACKUP_TABLES;
            }
            set
            {
                _BACKUP_TABLES = value;
            }
        }
        public DataTable BACKUP_MAIN
        {
            get
            {
                return _BACKUP_MAIN;
            }
            set
            {
                _BACKUP_MAIN = value;
            }
        }

        /// <summary>
        /// The string setters take null or empty text as it is; nothing is trimmed or validated
        /// here.
        /// </summary>
        public string BACKUP_NAME
        {
            get
            {
                return _BACKUP_NAME;
            }
            set
            {
                _BACKUP_NAME = value;
            }
        }

        public string BACKUP_LIST
        {
            get
            {
                return _BACKUP_LIST;
            }
            set
            {
                _BACKUP_LIST = value;
            }
        }

        /// <summary>
        /// DDL_BACKUPNAME_VAL is stored apart from BACKUP_NAME, so setting one never changes the
        /// other.
        /// </summary>
        public string DDL_BACKUPNAME_VAL
        {
            get
            {
                return _DDL_BACKUPNAME_VAL;
            }
            set
            {
                _DDL_BACKUPNAME_VAL = value;
            }
        }

    }
}
