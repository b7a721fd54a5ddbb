/*
 * Describes one column entry under a THeader: the source table and column, its type, length,
 * format, formula, an external column name and a Category. It is a data contract whose properties
 * only store values; any meaning of TDFormat or TDFormula is applied by callers. The constructor
 * creates empty THeader and Category objects so a newly constructed detail does not start with
 * null references.
 */
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract()]
    public class TDetail
    {
        private Category m_Category;
        private THeader m_THeader;
        private int m_TDID = 0;
        private int m_TDLength = 0;
        private string m_TDTableName = string.Empty;
        private string m_TDColumnName = string.Empty;
        private string m_TDColumnType = string.Empty;
        private string m_TDFormat = string.Empty;
        private string m_TDFormula = string.Empty;
        private string m_TDExternalColumnName = string.Empty;
        private string m_TDMappingType = string.Empty;

        /// <summary>
        /// These allocations run only when the object is constructed in code;
        /// DataContractSerializer creates the object without calling the constructor, so a payload
        /// lacking THeader or Category leaves them null.
        /// </summary>
        public TDetail()
        {
            m_THeader = new THeader();
            m_Category = new Category();
        }
        [DataMember]
        public int TDID
        {
            get { return m_TDID; }
            set { m_TDID = value; }
        }
        [DataMember]
        public THeader THeader
        {
            get { return m_THeader; }
            set { m_THeader = value; }
        }
        [DataMember]
        public int TDLength
        {
            get { return m_TDLength; }
            set { m_TDLength = value; }
        }
        [DataMember]
        public string TDTableName
        {
            get { return m_TDTableName; }
            set { m_TDTableName = value; }
        }
        [DataMember]
        public string TDColumnName
        {
            get { return m_TDColumnName; }
            set { m_TDColumnName = value; }
        }
        [DataMember]
        public string TDColumnType
        {
            get { return m_TDColumnType; }
            set { m_TDColumnType = value; }
        }
        [DataMember]
        public string TDFormat
        {
            get { return m_TDFormat; }
            set { m_TDFormat = value; }
        }
        [DataMember]
        public string TDFormula
        {
            get { return m_TDFormula; }
            set { m_TDFormula = value; }
        }
        [DataMember]
        public string TDExternalColumnName
        {
            get { return m_TDExternalColumnName; }
            set { m_TDExternalColumnName = value; }
        }
        /// <summary>
        /// Although Category is declared last, every [DataMember] without an Order is serialized in
        /// alphabetical order of member names, not declaration order.
        /// </summary>
        [DataMember]
        public Category Category
        {
            get { return m_Category; }
            set { m_Category = value; }
        }
    }
}
