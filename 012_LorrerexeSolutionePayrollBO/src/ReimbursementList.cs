/*
 * Holds filter values as a WCF data contract: several strings, two status strings, three dates, a
 * table name, and nested Period and Query objects. It has no logic, and its properties only store
 * values. The constructor creates Period and Query so a new instance can have them filled
 * directly. The three DateTime fields have no initializer and start at DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class ReimbursementList
    {
        Period _period;
        Query _query;
        private string m_AppliedExpenseId = string.Empty;
        private string m_ReimbCode = string.Empty;
        private string m_EmpNo = string.Empty;
        /// <summary>
        /// AppliedDate, FromDate and ToDate are value types with no initializer, so a date that was
        /// never set reads back as DateTime.MinValue.
        /// </summary>
        private DateTime m_AppliedDate;
        private string m_ParentStatus = string.Empty;
        private DateTime m_FromDate;
        private DateTime m_ToDate;
        private string m_ChildStatus = string.Empty;
        private string m_TableName = string.Empty;
        /// <summary>
        /// Fills in Period and Query so callers can set their members without a null check.
        /// DataContractSerializer skips this constructor, so a received instance may hold null for
        /// either if the sender left it out.
        /// </summary>
        public ReimbursementList()
        {
            _period = new Period();
            _query = new Query();
        }
        [DataMember]
        public Query Query
        {
            get { return _query; }
            set { _query = value; }
        }
        [DataMember]
        public Period Period
        {
            get { return _period; }
            set
            {
                _period = value;
            }
        }
        [DataMember]
        public string AppliedExpenseId
        {
            get
            {
                return m_AppliedExpenseId;
            }
            set
            {
                m_AppliedExpenseId = value;
            }
        }
        [DataMember]
        public string ReimbCode
        {
            get
            {
                return m_ReimbCode;
            }
            set
            {
                m_ReimbCode = value;
            }
        }
        [DataMember]
        public string EmpNo
        {
            get
            {
                return m_EmpNo;
            }
            set
            {
                m_EmpNo = value;
            }
        }
        [DataMember]
        public DateTime AppliedDate
        {
            get
            {
                return m_AppliedDate;
            }
            set
            {
                m_AppliedDate = value;
            }
        }
        [DataMember]
        public string ParentStatus
        {
            get
            {
                return m_ParentStatus;
            }
            set
            {
                m_ParentStatus = value;
            }
        }
        [DataMember]
        public DateTime FromDate
        {
            get
            {
                return m_FromDate;
            }
            set
            {
                m_FromDate = value;
            }
        }
        [DataMember]
        public DateTime ToDate
        {
            get
            {
                return m_ToDate;
            }
            set
            {
                m_ToDate = value;
            }
        }
        [DataMember]
        public string ChildStatus
        {
            get
            {
                return m_ChildStatus;
            }
            set
            { m_ChildStatus = value; }
        }
        /// <summary>
        /// TableName is stored exactly as given, with no check or change.
        /// </summary>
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
