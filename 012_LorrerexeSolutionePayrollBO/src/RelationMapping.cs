/*
 * Describes a link between two database columns, each given as a table name and column name pair,
 * and identified by RID. It is a data contract with only stored properties, so any joining or
 * checking based on it happens in its callers. All strings start as empty rather than null, so a
 * newly constructed instance has no null members.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract()]
    public class RelationMapping
    {
        private int m_RID = 0;
        private string m_RFirstTableName = string.Empty;
        private string m_RFirstColumnName = string.Empty;
        private string m_RSecondTableName = string.Empty;
        private string m_RSecondColumnName = string.Empty;

        public RelationMapping()
        {
        }
        [DataMember]
        public int RID
        {
            get { return m_RID; }
            set { m_RID = value; }
        }
        [DataMember]
        public string RFirstTableName
        {
            get { return m_RFirstTableName; }
            set { m_RFirstTableName = value; }
        }
        [DataMember]
        public string RFirstColumnName
        {
            get { return m_RFirstColumnName; }
            set { m_RFirstColumnName = value; }
        }
        [DataMember]
        public string RSecondTableName
        {
            get { return m_RSecondTableName; }
            set { m_RSecondTableName = value; }
        }
        [DataMember]
        public string RSecondColumnName
        {
            get { return m_RSecondColumnName; }
            set { m_RSecondColumnName = value; }
        }
    }
}
