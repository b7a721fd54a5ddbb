/*
 * Carries one employee's figures for a period as a plain serializable record: identity and dates,
 * CPF wage and contribution amounts, year-to-date totals, limits and a variance. Every property is
 * a DataMember that reads and writes its backing field directly. There are no checks, rounding or
 * derived values, so the code that fills the object must compute the numbers and keep them
 * consistent. No property depends on another, so the properties can be set in any order.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO {
    [DataContract()]
    public class CPFMax {
        /// <summary>
        /// Strings start as string.Empty rather than null, so a newly constructed record can be
        /// compared or concatenated without null checks. A DataContractSerializer does not run
        /// field initializers, so a string missing from the payload arrives as null.
        /// </summary>
        private string m_EMP_NO = string.Empty;
        private string m_EMP_NAME = string.Empty;
        private string m_Period = string.Empty;
        /// <summary>
        /// There is no initializer, so until a date is set it holds DateTime.MinValue. Nothing in
        /// the class tells an unset date apart from a real one.
        /// </summary>
        private DateTime m_HIRED_DATE;
        /// <summary>
        /// Amounts are double, so sums of many wage figures can pick up binary rounding error; the
        /// class stores each value exactly as given and never rounds.
        /// </summary>
        private double m_CPFAWWAGE = 0D;
        private double m_CPFOWWAGE = 0D;
        private double m_EMPLOYEECPF = 0D;
        private double m_EMPLOYERCPF = 0D;
        private double m_ACTUAL_AW_PAID = 0D;
        /// <summary>
        /// Declared as System.DateTime, the same type as HIRED_DATE, so the same MinValue default
        /// applies to the termination and last payment dates.
        /// </summary>
        private System.DateTime m_TERMINATION_DATE;
        private System.DateTime m_LASTPAYMENT_DATE;
        /// <summary>
        /// Held as a string rather than a bool, so its meaning depends only on the text that the
        /// filling code writes; it starts empty.
        /// </summary>
        private string m_IS_MALAYSIA_PAYROLL = string.Empty;
        private double m_NEW_SALARY = 0D;
        /// <summary>
        /// The year-to-date, accumulated and limit amounts are not updated by this class; each
        /// holds whatever the caller last assigned.
        /// </summary>
        private double m_YTDOW = 0D;
        private double m_YTDAW = 0D;
        private double m_ACCUMAW = 0D;
        private double m_YTDOWLIMIT = 0D;
        private double m_ADVCPFWAGE = 0D;
        private double m_CPFWAGE = 0D;
        private double m_CPFMAX = 0D;
        /// <summary>
        /// VARIANCE is stored, not computed: changing CPFWAGE or CPFMAX later leaves it unchanged.
        /// </summary>
        private double m_VARIANCE = 0D;

        /// <summary>
        /// The constructor does no work; all starting values come from the field initializers
        /// above.
        /// </summary>
        public CPFMax() {
        }

        [DataMember()]
        public string EMP_NO {
            get {
                return this.m_EMP_NO;
            }

            set {
                m_EMP_NO = value;
            }
        }

        [DataMember()]
        public string EMP_NAME {
            get {
                return this.m_EMP_NAME;
            }

            set {
                m_EMP_NAME = value;
            }
        }

        [DataMember()]
        public string PERIOD {
            get {
                return this.m_Period;
            }

            set {
                m_Period = value;
            }
        }

        [DataMember()]
        public DateTime HIRED_DATE {
            get {
                return this.m_HIRED_DATE;
            }

            set {
                m_HIRED_DATE = value;
            }
        }

        /// <summary>
        /// Like every numeric setter here, it accepts any double, including negatives and NaN.
        /// </summary>
        [DataMember()]
        public double CPFAWWAGE {
            get {
                return this.m_CPFAWWAGE;
            }

            set {
                m_CPFAWWAGE = value;
            }
        }

        [DataMember()]
        public double CPFOWWAGE {
            get {
                return this.m_CPFOWWAGE;
            }

            set {
                m_CPFOWWAGE = value;
            }
        }

        [DataMember()]
        public double EMPLOYEECPF {
            get {
                return this.m_EMPLOYEECPF;
            }

            set {
                m_EMPLOYEECPF = value;
            }
        }

        [DataMember()]
        public double EMPLOYERCPF {
            get {
                return this.m_EMPLOYERCPF;
            }

            set {
                m_EMPLOYERCPF = value;
            }
        }

        [DataMember()]
        public double ACTUAL_AW_PAID {
            get {
                return this.m_ACTUAL_AW_PAID;
            }

            set {
                m_ACTUAL_AW_PAID = value;
            }
        }

        [DataMember()]
        public DateTime TERMINATION_DATE {
            get {
                return this.m_TERMINATION_DATE;
            }

            set {
                m_TERMINATION_DATE = value;
            }
        }

        [DataMember()]
        public DateTime LASTPAYMENT_DATE {
            get {
                return this.m_LASTPAYMENT_DATE;
            }

            set {
                m_LASTPAYMENT_DATE = value;
            }
        }

        [DataMember()]
        public string IS_MALAYSIA_PAYROLL {
            get {
                return this.m_IS_MALAYSIA_PAYROLL;
            }

            set {
                m_IS_MALAYSIA_PAYROLL = value;
            }
        }

        [DataMember()]
        public double NEW_SALARY {
            get {
                return this.m_NEW_SALARY;
            }

            set {
                m_NEW_SALARY = value;
            }
        }

        [DataMember()]
        public double YTDOW {
            get {
                return this.m_YTDOW;
            }

            set {
                m_YTDOW = value;
            }
        }

        [DataMember()]
        public double YTDAW {
            get {
                return this.m_YTDAW;
            }

            set {
                m_YTDAW = value;
            }
        }

        [DataMember()]
        public double ACCUMAW {
            get {
                return this.m_ACCUMAW;
            }

            set {
                m_ACCUMAW = value;
            }
        }

        [DataMember()]
        public double YTDOWLIMIT {
            get {
                return this.m_YTDOWLIMIT;
            }

            set {
                m_YTDOWLIMIT = value;
            }
        }

        [DataMember()]
        public double ADVCPFWAGE {
            get {
                return this.m_ADVCPFWAGE;
            }

            set {
                m_ADVCPFWAGE = value;
            }
        }

        [DataMember()]
        public double CPFWAGE {
            get {
                return this.m_CPFWAGE;
            }

            set {
                m_CPFWAGE = value;
            }
        }

        [DataMember()]
        public double CPFMAX {
            get {
                return this.m_CPFMAX;
            }

            set {
                m_CPFMAX = value;
            }
        }

        [DataMember()]
        public double VARIANCE {
            get {
                return this.m_VARIANCE;
            }

            set {
                m_VARIANCE = value;
            }
        }
    }
}
