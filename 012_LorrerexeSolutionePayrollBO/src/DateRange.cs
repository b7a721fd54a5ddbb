/*
 * Holds a start and an end date, plus two month strings that are stored independently and are
 * never checked against the dates.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO {

    [DataContract()]
    public class DateRange {
        private DateTime m_Start;
        private DateTime m_End;
        private string m_FromMonth;
        private string m_ToMonth;

        public DateRange() {
        }

        [DataMember()]
        public DateTime Start {
            get {
                return this.m_Start;
            }

            set {
                m_Start = value;
            }
        }

        [DataMember()]
        public DateTime End {
            get {
                return this.m_End;
            }

            // End is clamped up to Start: with Start on day 10 and End set to day 5, End becomes
            // day 10. Setting Start later never rechecks End. A DataContractSerializer reads End
            // before Start, in alphabetical order, so during deserialization the clamp compares
            // against DateTime.MinValue and keeps the incoming value.
            set { if (value < m_Start) {
                    m_End = m_Start;
                } else {
                    m_End = value;
                } }
        }

        [DataMember()]
        public string FromMonth {
            get {
                return this.m_FromMonth;
            }

            set {
                m_FromMonth = value;
            }
        }

        [DataMember()]
        public string ToMonth {
            get {
                return this.m_ToMonth;
            }

            set {
                m_ToMonth = value;
            }
        }
    }
}
