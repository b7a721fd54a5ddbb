/*
 * Stores a Percents value for a Period, CompanyCode and Cycle, with the UserID and Modified_Date
 * of the last change and an integer ID, as a WCF data contract. Each property only reads or writes
 * its field. Every member is optional and omitted when it holds the default value.
 */
using System;
using System.Runtime.Serialization;
using System.Transactions;
using System.Data.SqlClient;
namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class VariableServicePoint
    {
        private string m_Period = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string Period
        {
            get { return m_Period; }
            set { m_Period = value; }
        }

        private string m_CompanyCode = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string CompanyCode
        {
            get { return m_CompanyCode; }
            set { m_CompanyCode = value; }
        }

        /// <summary>
        /// Percents is a decimal with no range check. A value of 0 is not serialized, and an absent
        /// value reads back as 0.
        /// </summary>
        private decimal m_Percents = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public decimal Percents
        {
            get { return m_Percents; }
            set { m_Percents = value; }
        }

        private string m_UserID = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string UserID
        {
            get { return m_UserID; }
            set { m_UserID = value; }
        }

        /// <summary>
        /// The modify date starts at DateTime.MinValue, which is the DateTime default. It is
        /// therefore omitted until a caller sets a real time, and the class never fills it in.
        /// </summary>
        private DateTime m_ModifyDate = DateTime.MinValue;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public DateTime Modified_Date
        {
            get { return m_ModifyDate; }
            set { m_ModifyDate = value; }
        }

        private string m_Cycle = string.Empty;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string Cycle
        {
            get { return m_Cycle; }
            set { m_Cycle = value; }
        }

        private int m_ID = 0;
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }


    }
}
