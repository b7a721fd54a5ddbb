/*
 * Holds one logged action as a data-contract record: a payroll Period, a user ID, a category, an
 * employee code, start and end times, a duration and free-text detail. Every member is a plain
 * get/set over a backing field, so no value is checked or derived here. Strings start empty so
 * that a new instance never holds null text.
 */
#region UsingDirectives
using System;
using System.Runtime.Serialization;
#endregion

namespace Lorrerex.eSolution.ePayroll.BO
{    
    [DataContract]
    public class ActionLog
    {
        #region Constructor

        public ActionLog()
        {
            // The constructor creates a Period so that a new instance never has a null Period;
            // DataContractSerializer does not run constructors or field initializers when it
            // deserializes, so a missing member arrives as null.
            this.Period = new Period();
        }

        #endregion

        #region Name Property

        private Period m_Period;
        [DataMember]
        public Period Period
        {
            get { return m_Period; }
            set { m_Period = value; }
        }

        private string m_USERID = string.Empty;
        [DataMember]
        public String USERID
        {
            get { return m_USERID; }
            set { m_USERID = value; }
        }

        private string m_CATEGORY = string.Empty;
        [DataMember]
        public String CATEGORY
        {
            get { return m_CATEGORY; }
            set { m_CATEGORY = value; }
        }

        private string m_EMPCODE = string.Empty;
        [DataMember]
        public String EMPCODE
        {
            get { return m_EMPCODE; }
            set { m_EMPCODE = value; }
        }

        /// <summary>
        /// DateTime.MinValue marks an unset time.
        /// </summary>
        private DateTime m_STARTTIME = DateTime.MinValue;
        [DataMember]
        public DateTime STARTTIME
        {
            get { return m_STARTTIME; }
            set { m_STARTTIME = value; }
        }
        private DateTime m_ENDTIME = DateTime.MinValue;
        [DataMember]
        public DateTime ENDTIME
        {
            get { return m_ENDTIME; }
            set { m_ENDTIME = value; }
        }
        /// <summary>
        /// DURATION is not computed from STARTTIME and ENDTIME: with a start of 09:00 and an end of
        /// 09:30 it stays TimeSpan.Zero until a caller sets it.
        /// </summary>
        private TimeSpan m_DURATION;
        [DataMember]
        public TimeSpan DURATION
        {
            get { return m_DURATION; }
            set { m_DURATION = value; }
        }

        private string m_DETAIL = string.Empty;
        [DataMember]
        public string DETAIL
        {
            get { return m_DETAIL; }
            set { m_DETAIL = value; }
        }

        #endregion
    }
}
