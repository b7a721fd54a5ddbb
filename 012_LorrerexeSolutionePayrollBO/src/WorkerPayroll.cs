/*
 * Stores the user, file name and upload date of one payroll upload under an auto ID, tied to a
 * Period and Cycle, as a data contract. The constructor creates empty Period and Cycle objects so
 * their members can be set on a new instance; the properties only store values.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract()]
    public class WorkerPayroll
    {
        private Period m_period;
        private Cycle m_cycle;
        private int m_ID = 0;
        private string m_UserID = string.Empty;
        private string m_FileName = string.Empty;
        /// <summary>
        /// Defaults to DateTime.MinValue until a caller sets it.
        /// </summary>
        private DateTime m_UploadDate = new DateTime();
        
        public WorkerPayroll()
        {
            m_period = new Period();
            m_cycle = new Cycle();
        }
        /// <summary>
        /// The backing field is m_ID, but the property, and so the serialized member name, is
        /// AutoID.
        /// </summary>
        [DataMember]
        public int AutoID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }
        [DataMember]
        public string UserID
        {
            get { return m_UserID; }
            set { m_UserID = value; }
        }
        [DataMember]
        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }
        [DataMember]
        public Period Period
        {
            get { return m_period; }
            set { m_period = value; }
        }
        [DataMember]
        public Cycle Cycle
        {
            get { return m_cycle; }
            set { m_cycle = value; }
        }
        [DataMember]
        public DateTime UploadDate
        {
            get { return m_UploadDate; }
            set { m_UploadDate = value; }
        }
    }
}
