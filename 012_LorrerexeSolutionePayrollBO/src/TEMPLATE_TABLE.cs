/*
 * Holds three strings named for a table, a column and a description, an integer id, and a Period
 * object. All members are plain get/set properties with no checks.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    public class TEMPLATE_TABLE
    {
        /// <summary>
        /// Period is the only member that needs construction. The strings start empty and ID starts
        /// at 0, and the Period setter accepts any value, including null.
        /// </summary>
        public TEMPLATE_TABLE()
        {
            this.m_period = new Period();
        }

        #region field

        private Period m_period;
        private string _TABLE_NAME = string.Empty;
        private string _TABLE_COLUMN = string.Empty;
        private string _COLUMN_DESC = string.Empty;
        private int _ID = 0;

        #endregion
        #region Properties
        [DataMember()]
        public Period Period
        {
            get { return m_period; }
            set { m_period = value; }
        }

        [DataMember()]
        public string TABLE_NAME
        {
            set { this._TABLE_NAME = value; }
            get { return this._TABLE_NAME; }
        }

        [DataMember()]
        public string TABLE_COLUMN
        {
            set { this._TABLE_COLUMN = value; }
            get { return this._TABLE_COLUMN; }
        }
        [DataMember()]
        public string COLUMN_DESC
        {
            set { this._COLUMN_DESC = value; }
            get { return this._COLUMN_DESC; }
        }
        [DataMember()]
        public int ID
        {
            set { this._ID = value; }
            get { return this._ID; }
        }
        #endregion
    }
}
