/*
 * Carries a set of filter values between callers as a WCF data contract: strings, dates, numbers,
 * a list of ints and two nested objects, Query and Period. It holds no logic, and each property
 * only reads or writes its backing field, so any meaning or validation lives with the code that
 * fills or reads it. Field initializers give a new instance empty strings, zero numbers,
 * DateTime.MinValue dates and an empty list. The constructor adds new Query and Period objects so
 * they can be filled in place.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// Only members marked DataMember are serialized. The attributes sit on the properties, so the
    /// wire names are the property names and not the private field names. DataContractSerializer
    /// runs neither constructors nor field initializers when it rebuilds an object, so a received
    /// FilterBy can hold null for any member the sender left out, although a new one never does.
    /// </summary>
    [DataContract]
    public class FilterBy
    {
        private string _PeriodIn = string.Empty;
        private string m_Department = string.Empty;
        private string m_OccupationCode = string.Empty;
        private string m_FromPeriod = string.Empty;
        private string m_ToPeriod = string.Empty;
        private string m_EmploymentType = string.Empty;
        private string m_EmpNo = string.Empty;
        private int m_ID = 0;
        /// <summary>
        /// Empty string here and in the other string fields is the starting value. No setter turns
        /// null back into empty, so a caller that assigns null gets null back.
        /// </summary>
        private string m_IsPayment = "";
        private decimal m_FixedAmount = 0;
        private string _Code = string.Empty;
        /// <summary>
        /// new DateTime() equals DateTime.MinValue, so FromDate, ToDate, HiredAfter and
        /// ResignedAfter read back as DateTime.MinValue until a caller sets them.
        /// </summary>
        private DateTime _FromDate = new DateTime();
        private DateTime _ToDate = new DateTime();
        private int _NOWPR = 0;
        /// <summary>
        /// Starts as an empty list rather than null, so callers can Add to AutoID at once. The
        /// setter stores the given reference without copying its items, so the caller and this
        /// object then share one list.
        /// </summary>
        private List<int> _AutoID = new List<int>();
        private int _NumberOfCycle = 0;
        private string _IsBonusCode = string.Empty;
        private string _Idstring = "";
        private DateTime _HiredAfter = new DateTime();
        private DateTime _ResignedAfter = new DateTime();
        private bool _UnconfirmedStaff = false;
        private string _BatchGroup = "";
        private string _CycleDue = string.Empty;
        private string _IsNextAWSUpdate = string.Empty;
        private string _PROCESS_EMPNO = string.Empty;
        private string _CustomMessage = string.Empty;
        private string _RetensionBonus = "";
        private string _RetentionCode = string.Empty;
        /// <summary>
        /// Creates the nested Period and Query up front, so code can set members such as
        /// Query.CompanyCode on a new instance without a null check. A deserialized instance, or
        /// one whose Query or Period was set to null, may still hold null there.
        /// </summary>
        public FilterBy()
        {
            m_Period = new eSolution.ePayroll.BO.Period();
            m_Query = new Query();
        }
        Query m_Query;
        /// <summary>
        /// Query and Period are reference types with public setters. Assigning one from another
        /// object makes both objects point at the same instance, so a change made through either is
        /// seen by both.
        /// </summary>
        [DataMember]
        public Query Query
        {
            get
            {
                return m_Query;
            }
            set
            {
                m_Query = value;
            }
        }
        [DataMember]
        public string PeriodIn
        {
            get
            {
                return _PeriodIn;
            }
            set
            {
                _PeriodIn = value;
            }
        }
        Period m_Period;
        [DataMember]
        public Period Period
        {
            get
            {
                return m_Period;
            }
            set
            {
                m_Period = value;
            }
        }

        [DataMember]
        public string Department
        {
            get
            {
                return m_Department;
            }
            set
            {
                m_Department = value;
            }
        }
        [DataMember]
        public string OccupationCode
        {
            get
            {
                return m_OccupationCode;
            }
            set
            {
                m_OccupationCode = value;
            }
        }
        [DataMember]
        public string FromPeriod
        {
            get
            {
                return m_FromPeriod;
            }
            set
            {
                m_FromPeriod = value;
            }
        }
        [DataMember]
        public string ToPeriod
        {
            get
            {
                return m_ToPeriod;
            }
            set
            {
                m_ToPeriod = value;
            }
        }
        [DataMember]
        public string EmploymentType
        {
            get
            {
                return m_EmploymentType;
            }
            set
            {
                m_EmploymentType = value;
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
        public int ID
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID = value;
            }
        }
        [DataMember]
        public string IsPayment
        {
            get
            {
                return m_IsPayment;
            }
            set
            {
                m_IsPayment = value;
            }
        }

        /// <summary>
        /// FixedAmount, NOWPR and NumberOfCycle all start at 0, so a value that was never set reads
        /// back as 0.
        /// </summary>
        [DataMember]
        public decimal FixedAmount
        {
            get
            {
                return m_FixedAmount;
            }
            set
            {
                m_FixedAmount = value;
            }
        }

        [DataMember]
        public string Code
        {
            get
            {
                return _Code;
            }
            set
            {
                _Code = value;
            }
        }

        [DataMember]
        public DateTime FromDate
        {
            get
            {
                return _FromDate;
            }
            set
            {
                _FromDate = value;
            }
        }
        [DataMember]
        public DateTime ToDate
        {
            get
            {
                return _ToDate;
            }
            set
            {
                _ToDate = value;
            }
        }

        [DataMember]
        public int NOWPR
        {
            get
            {
                return _NOWPR;
            }
            set
            {
                _NOWPR = value;
            }
        }
        [DataMember]
        public List<int> AutoID
        {
            get
            {
                return _AutoID;
            }
            set
            {
                _AutoID = value;
            }
        }
        [DataMember]
        public int NumberOfCycle
        {
            get
            {
                return _NumberOfCycle;
            }
            set
            {
                _NumberOfCycle = value;
            }
        }
        /// <summary>
        /// Idstring is a plain string held apart from the AutoID list. Nothing here keeps the two
        /// in step, so each must be set on its own.
        /// </summary>
        [DataMember]
        public string Idstring
        {
            get
            {
                return _Idstring;
            }
            set
            {
                _Idstring = value;
            }
        }
        [DataMember]
        public DateTime HiredAfter
        {
            get
            {
                return _HiredAfter;
            }
            set
            {
                _HiredAfter = value;
            }
        }
        [DataMember]
        public DateTime ResignedAfter
        {
            get
            {
                return _ResignedAfter;
            }
            set
            {
                _ResignedAfter = value;
            }
        }
        [DataMember]
        public bool UnconfirmedStaff
        {
            get
            {
                return _UnconfirmedStaff;
            }
            set
            {
                _UnconfirmedStaff = value;
            }
        }

        [DataMember]
        public string BatchGroup
        {
            get
            {
                return _BatchGroup;
            }
            set
            {
                _BatchGroup = value;
            }
        }
        [DataMember]
        public string IsBonusCode
        {
            get
            {
                return _IsBonusCode;
            }
            set
            {
                _IsBonusCode = value;
            }
        }
        [DataMember]
        public string CycleDue
        {
            get
            {
                return _CycleDue;
            }
            set
            {
                _CycleDue = value;
            }
        }
        [DataMember]
        public string IsNextAWSUpdate
        {
            get
            {
                return _IsNextAWSUpdate;
            }
            set
            {
                _IsNextAWSUpdate = value;
            }
        }
        [DataMember]
        public string PROCESS_EMPNO
        {
            get
            {
                return _PROCESS_EMPNO;
            }
            set
            {
                _PROCESS_EMPNO = value;
            }
        }
        [DataMember]
        public string CustomMessage
        {
            get
            {
                return _CustomMessage;
            }
            set
            {
                _CustomMessage = value;
            }
        }

        /// <summary>
        /// RetensionBonus and RetentionCode have separate fields. Setting one leaves the other
        /// unchanged.
        /// </summary>
        [DataMember]
        public string RetensionBonus
        {
            get
            {
                return _RetensionBonus;
            }
            set
            {
                _RetensionBonus = value;
            }
        }

        /// <summary>
        /// get or set Retention Code
        /// </summary>
        [DataMember]
        public string RetentionCode
        {
            get
            {
                return _RetentionCode;
            }
            set
            {
                _RetentionCode = value;
            }
        }
    }
}
