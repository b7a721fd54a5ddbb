/*
 * Holds a column name, a column value and a table name as three strings in a WCF data contract,
 * with no logic beyond storage.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class SearchBy
    {
        private string m_ColumnName = string.Empty;
        private string m_ColumnValue = string.Empty;
        private string m_TableName = string.Empty;

        public SearchBy()
        { }

        /// <summary>
        /// Stores the three arguments exactly as given, so a null argument stays null. The
        /// parameterless constructor leaves all three fields as empty strings instead.
        /// </summary>
        public SearchBy(string colName, string colValue, string tblName)
        {
            m_ColumnName = colName;
            m_ColumnValue = colValue;
            m_TableName = tblName;
        }

        [DataMember]
        public string ColumnName
        {
            get
            {
                return m_ColumnName;
            }
            set
            {
                m_ColumnName = value;
            }
        }
        [DataMember]
        public string ColumnValue
        {
            get
            {
                return m_ColumnValue;
            }
            set
            {
                m_ColumnValue = value;
            }
        }
        [DataMember]
        public string TableName
        {
            get
            {
                return m_TableName;
            }
            set
            {
                m_TableName = value;
            }
        }
    }
}
