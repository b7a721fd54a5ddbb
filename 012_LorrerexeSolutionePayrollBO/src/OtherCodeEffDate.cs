/*
 * Pairs an OtherCode with an EffectiveDate and a Period object for WCF transfer. The constructor
 * creates a new Period, so a new instance never returns null from period.
 */
using System;
using System.Runtime.Serialization;
using System.Transactions;
using System.Data.SqlClient;
using Lorrerex.eSolution.Common;
namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract]
    public class OtherCodeEffDate
    {
        private string m_OtherCode = string.Empty;
        private DateTime m_EffectiveDate = DateTime.MinValue;

        /// <summary>
        /// This public field is the same storage the period property exposes. The field itself is
        /// not a data member, so it is serialized only through period. After deserialization
        /// without period, it is null, because the constructor does not run.
        /// </summary>
        public Period mPeriod;

        public OtherCodeEffDate()
        {
            mPeriod = new Period();
        }

        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public Period period
        {
            get { return mPeriod; }
            set { mPeriod = value; }
        }
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public string OtherCode
        {
            get { return m_OtherCode; }
            set { m_OtherCode = value; }
        }
        [DataMember(IsRequired = false, EmitDefaultValue = false)]
        public DateTime EffectiveDate
        {
            get { return m_EffectiveDate; }
            set { m_EffectiveDate = value; }
        }
    }
}
