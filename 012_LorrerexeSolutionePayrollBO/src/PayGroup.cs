using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    #region PayGroup


    /// <summary>
    /// Represents the Pay Group detail.
    /// </summary>
    [DataContract]
    public class PayGroup
    {
        #region private member
        /// <summary>
        /// The contract name and namespace come from the class and its CLR namespace. Members have
        /// no Order, so they go on the wire alphabetically by property name. Reordering properties
        /// here changes nothing, but renaming one breaks the contract.
        /// </summary>
        private Employee m_employee;
        private Period m_period;
        /// <summary>
        /// These defaults hold only for instances built in code. Deserialization skips
        /// initializers, so a string member missing from the payload is null, not empty.
        /// </summary>
        private String m_Code = String.Empty;
        private String m_CodeDesc = String.Empty;
        private String m_Value = String.Empty;
        private String m_PayCodeTo = String.Empty;
        private String m_dailyRateFormula = String.Empty;
        private String m_nplFormula = String.Empty;
        /// <summary>
        /// Both start at 0. If either is used as a divisor, a double divided by 0 gives Infinity or
        /// NaN rather than throwing.
        /// </summary>
        private Double m_hourWorkPerYear = 0.00;
        private Double m_dayWorkPerWeek = 0.00;
        /// <summary>
        /// new DateTime() is DateTime.MinValue. An omitted date also deserializes to that value, so
        /// an unset date cannot be told apart from an explicit MinValue.
        /// </summary>
        private DateTime m_startDate = new DateTime();
        private DateTime m_endDate = new DateTime();
        private DateTime m_midDate = new DateTime();
        /// <summary>
        /// The ten day slots are independent strings. Nothing ties how many are filled to TotalDay,
        /// WorkDay1 or WorkDay2.
        /// </summary>
        private String m_Day1 = String.Empty;
        private String m_Day2 = String.Empty;
        private String m_Day3 = String.Empty;
        private String m_Day4 = String.Empty;
        private String m_Day5 = String.Empty;
        private String m_Day6 = String.Empty;
        private String m_Day7 = String.Empty;
        private String m_Day8 = String.Empty;
        private String m_Day9 = String.Empty;
        private String m_Day10 = String.Empty;
        /// <summary>
        /// Weeknumber is decimal while TotalWeek is int. No conversion or consistency between them
        /// is kept here.
        /// </summary>
        private Decimal m_weeknumber = 0;
        private int m_TotalDay = 0;
        private int m_workDay1 = 0;
        private int m_workDay2 = 0;
        private string m_sPERIOD = String.Empty;
        private int m_AutoID = 0;

        private int m_TotalWeek = 0;
        /// <summary>
        /// The OT dates are separate members and are not derived from StartDate, MidDate or
        /// EndDate.
        /// </summary>
        private DateTime m_OTStartDate = new DateTime();
        private DateTime m_OTMidDate = new DateTime();
        private DateTime m_OTEndDate = new DateTime();
        #endregion

        #region reconstructor
        /// <summary>
        /// Initializes a new instance of the PayGroup class.
        /// </summary>
        public PayGroup()
        {
            // Only Period is created, so Employee stays null until it is set.
            m_period = new Period();
        }
        /// <summary>
        /// Initializes a new instance of the PayGroup class.
        /// </summary>
        public PayGroup(Employee employee)
        {
            // The argument is stored without a null check. Neither constructor runs on
            // deserialization, so a received PayGroup has a null Period when the payload omits it.
            m_employee = employee;
            m_period = new Period();
        }
        #endregion

        #region public properties

        /// <summary>
        /// Get or set the TotalWeek.
        /// </summary>
        [DataMember]
        public int TotalWeek
        {
            get
            {
                return m_TotalWeek;
            }

            set
            {
                m_TotalWeek = value;
            }
        }

        /// <summary>
        /// Get or set the AutoID.
        /// </summary>
        [DataMember]
        public int AutoID
        {
            get
            {
                return m_AutoID;
            }

            set
            {
                m_AutoID = value;
            }
        }

        /// <summary>
        /// Get or set the sPeriod.
        /// </summary>
        [DataMember]
        public String sPeriod
        {
            // The wire name is sPeriod. Its value is held apart from the Period object, and
            // setting one does not change the other.
            get
            {
                return m_sPERIOD;
            }

            set
            {
                m_sPERIOD = value;
            }
        }

        /// <summary>
        /// Get or set the WorkDay1.
        /// </summary>
        [DataMember]
        public int WorkDay1
        {
            get
            {
                return m_workDay1;
            }

            set
            {
                m_workDay1 = value;
            }
        }

        /// <summary>
        /// Get or set the WorkDay2.
        /// </summary>
        [DataMember]
        public int WorkDay2
        {
            get
            {
                return m_workDay2;
            }

            set
            {
                m_workDay2 = value;
            }
        }

        /// <summary>
        /// Get or set the TotalDay.
        /// </summary>
        [DataMember]
        public int TotalDay
        {
            get
            {
                return m_TotalDay;
            }

            set
            {
                m_TotalDay = value;
            }
        }

        /// <summary>
        /// Get or set the Weeknumber.
        /// </summary>
        [DataMember]
        public Decimal Weeknumber
        {
            get
            {
                return m_weeknumber;
            }

            set
            {
                m_weeknumber = value;
            }
        }




        /// <summary>
        /// Get or set the Day1.
        /// </summary>
        [DataMember]
        public String Day1
        {
            get
            {
                return m_Day1;
            }

            set
            {
                m_Day1 = value;
            }
        }

        /// <summary>
        /// Get or set the Day2.
        /// </summary>
        [DataMember]
        public String Day2
        {
            get
            {
                return m_Day2;
            }

            set
            {
                m_Day2 = value;
            }
        }

        /// <summary>
        /// Get or set the Day3.
        /// </summary>
        [DataMember]
        public String Day3
        {
            get
            {
                return m_Day3;
            }

            set
            {
                m_Day3 = value;
            }
        }

        /// <summary>
        /// Get or set the Day4.
        /// </summary>
        [DataMember]
        public String Day4
        {
            get
            {
                return m_Day4;
            }

            set
            {
                m_Day4 = value;
            }
        }

        /// <summary>
        /// Get or set the Day5.
        /// </summary>
        [DataMember]
        public String Day5
        {
            get
            {
                return m_Day5;
            }

            set
            {
                m_Day5 = value;
            }
        }

        /// <summary>
        /// Get or set the Day6.
        /// </summary>
        [DataMember]
        public String Day6
        {
            get
            {
                return m_Day6;
            }

            set
            {
                m_Day6 = value;
            }
        }

        /// <summary>
        /// Get or set the Day7.
        /// </summary>
        [DataMember]
        public String Day7
        {
            get
            {
                return m_Day7;
            }

            set
            {
                m_Day7 = value;
            }
        }

        /// <summary>
        /// Get or set the Day8.
        /// </summary>
        [DataMember]
        public String Day8
        {
            get
            {
                return m_Day8;
            }

            set
            {
                m_Day8 = value;
            }
        }

        /// <summary>
        /// Get or set the Day9.
        /// </summary>
        [DataMember]
        public String Day9
        {
            get
            {
                return m_Day9;
            }

            set
            {
                m_Day9 = value;
            }
        }

        /// <summary>
        /// Get or set the Day10.
        /// </summary>
        [DataMember]
        public String Day10
        {
            get
            {
                return m_Day10;
            }

            set
            {
                m_Day10 = value;
            }
        }


        /// <summary>
        /// Get or set the Period.
        /// </summary>
        [DataMember]
        public Period Period
        {
            get
            {
                return m_period;
            }

            // Null is accepted here and replaces the Period created by the constructor.
            set
            {
                m_period = value;
            }
        }
        /// <summary>
        /// Get or set the Employee.
        /// </summary>
        [DataMember]
        public Employee Employee
        {
            get
            {
                return m_employee;
            }
            set
            {
                m_employee = value;
            }
        }

        /// <summary>
        /// Get or set the PayCode.DailyRateFormula.
        /// </summary>
        [DataMember]
        public String DailyRateFormula
        {
            get
            {
                return m_dailyRateFormula;
            }

            set
            {
                m_dailyRateFormula = value;
            }
        }

        /// <summary>
        /// Get or set the PayCode.NplFormula.
        /// </summary>
        [DataMember]
        public String NplFormula
        {
            get
            {
                return m_nplFormula;
            }

            set
            {
                m_nplFormula = value;
            }
        }

        /// <summary>
        /// Get or set the PayCode.HourWorkPerYear.
        /// </summary>
        [DataMember]
        public Double HourWorkPerYear
        {
            get
            {
                return m_hourWorkPerYear;
            }

            set
            {
                m_hourWorkPerYear = value;
            }
        }

        /// <summary>
        /// Get or set the PayCode.DayWorkPerWeek.
        /// </summary>
        [DataMember]
        public Double DayWorkPerWeek
        {
            get
            {
                return m_dayWorkPerWeek;
            }

            set
            {
                m_dayWorkPerWeek = value;
            }
        }


        /// <summary>
        /// Get or set the StartDate.
        /// </summary>
        [DataMember]
        public DateTime StartDate
        {
            get
            {
                return m_startDate;
            }

            set
            {
                m_startDate = value;
            }
        }

        /// <summary>
        /// Get or set the EndDate.
        /// </summary>
        [DataMember]
        public DateTime EndDate
        {
            get
            {
                return m_endDate;
            }

            set
            {
                m_endDate = value;
            }
        }

        /// <summary>
        /// Get or set the MidDate.
        /// </summary>
        [DataMember]
        public DateTime MidDate
        {
            get
            {
                return m_midDate;
            }

            set
            {
                m_midDate = value;
            }
        }

        /// <summary>
        /// Get or set the OTStartDate.
        /// </summary>
        [DataMember]
        public DateTime OTStartDate
        {
            get
            {
                return m_OTStartDate;
            }

            set
            {
                m_OTStartDate = value;
            }
        }

        /// <summary>
        /// Get or set the OTMidDate.
        /// </summary>
        [DataMember]
        public DateTime OTMidDate
        {
            get
            {
                return m_OTMidDate;
            }

            set
            {
                m_OTMidDate = value;
            }
        }

        /// <summary>
        /// Get or set the OTEndDate.
        /// </summary>
        [DataMember]
        public DateTime OTEndDate
        {
            get
            {
                return m_OTEndDate;
            }

            set
            {
                m_OTEndDate = value;
            }
        }

        /// <summary>
        /// Get or set the PayCode.
        /// </summary>
        [DataMember]
        public String Code
        {
            get
            {
                return m_Code;
            }

            set
            {
                m_Code = value;
            }
        }


        /// <summary>
        /// Get or set the PayCode Description.
        /// </summary>
        [DataMember]
        public String CodeDesc
        {
            get
            {
                return m_CodeDesc;
            }

            set
            {
                m_CodeDesc = value;
            }
        }


        /// <summary>
        /// Get or set the PayCode Value.
        /// </summary>
        [DataMember]
        public String Value
        {
            get
            {
                return m_Value;
            }

            set
            {
                m_Value = value;
            }
        }
        #endregion

    }
    #endregion
}
