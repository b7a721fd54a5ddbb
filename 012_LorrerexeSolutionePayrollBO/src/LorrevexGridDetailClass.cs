/*
 * Carries one employee's row for a salary grid: old, new and computed salary, increment amount,
 * bonus, grade and scheme details, key dates, wage range and department codes. Every property is a
 * plain get and set over its own backing field, so no value is derived from another; numbers start
 * at zero, text at empty and dates at DateTime.MinValue.
 */
using System;
using System.Linq.Expressions;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    public class LorrevexGridDetailClass
    {
        /// <summary>
        /// NEW_SALARY is stored as set; assigning OLD_SALARY or WAGE_INC_AMT does not change it, so
        /// an old salary of 1000 plus an increment of 50 only reads 1050 here if 1050 is also
        /// assigned.
        /// </summary>
        private decimal m_NEW_SALARY = decimal.Zero;
        public decimal NEW_SALARY
        {
            get { return m_NEW_SALARY; }
            set { m_NEW_SALARY = value; }
        }

        private decimal m_WAGE_INC_AMT = decimal.Zero;
        public decimal WAGE_INC_AMT
        {
            get { return m_WAGE_INC_AMT; }
            set { m_WAGE_INC_AMT = value; }
        }
        private decimal m_OLD_SALARY = decimal.Zero;
        public decimal OLD_SALARY
        {
            get { return m_OLD_SALARY; }
            set { m_OLD_SALARY = value; }
        }

        /// <summary>
        /// COMPUTED_SALARY is a separate stored value too, distinct from NEW_SALARY, and starts at
        /// zero.
        /// </summary>
        private decimal m_COMPUTED_SALARY = decimal.Zero;
        public decimal COMPUTED_SALARY
        {
            get { return m_COMPUTED_SALARY; }
            set { m_COMPUTED_SALARY = value; }
        }

        /// <summary>
        /// GRADE and JOBGRADE below have separate backing fields, so setting one leaves the other
        /// empty.
        /// </summary>
        private string m_GRADE = string.Empty;
        public string GRADE
        {
            get { return m_GRADE; }
            set { m_GRADE = value; }
        }

        private decimal m_P_BONUS = decimal.Zero;
        public decimal P_BONUS
        {
            get { return m_P_BONUS; }
            set { m_P_BONUS = value; }
        }

        private string m_EMPLOYMENT_TYPE = string.Empty;
        public string EMPLOYMENT_TYPE
        {
            get { return m_EMPLOYMENT_TYPE; }
            set { m_EMPLOYMENT_TYPE = value; }
        }

        private string m_SCHEME = string.Empty;
        public string SCHEME
        {
            get { return m_SCHEME; }
            set { m_SCHEME = value; }
        }

        private string m_OCCUPATION = string.Empty;
        public string OCCUPATION
        {
            get { return m_OCCUPATION; }
            set { m_OCCUPATION = value; }
        }

        private string m_JOBGRADE = string.Empty;
        public string JOBGRADE
        {
            get { return m_JOBGRADE; }
            set { m_JOBGRADE = value; }
        }

        /// <summary>
        /// DateTime cannot be null, so DateTime.MinValue is what an unset date keeps; code reading
        /// these five dates must compare with it to tell a missing date from a set one.
        /// </summary>
        private DateTime m_HIRED_DATE = DateTime.MinValue;
        public DateTime HIRED_DATE
        {
            get { return m_HIRED_DATE; }
            set { m_HIRED_DATE = value; }
        }

        /// <summary>
        /// EDUCATION_CODE is independent of EDU_CODE further down, as OCCUPATION is of OCC_CODE and
        /// SCHEME of SCHEME_CODE.
        /// </summary>
        private string m_EDUCATION_CODE = string.Empty;
        public string EDUCATION_CODE
        {
            get { return m_EDUCATION_CODE; }
            set { m_EDUCATION_CODE = value; }
        }
        private DateTime m_INCRE_REVIEW_DATE = DateTime.MinValue;
        public DateTime INCRE_REVIEW_DATE
        {
            get { return m_INCRE_REVIEW_DATE; }
            set { m_INCRE_REVIEW_DATE = value; }
        }

        private DateTime m_ANNU_INC_DATE = DateTime.MinValue;
        public DateTime ANNU_INC_DATE
        {
            get { return m_ANNU_INC_DATE; }
            set { m_ANNU_INC_DATE = value; }
        }

        private DateTime m_EFFECTIVE_DATE = DateTime.MinValue;
        public DateTime EFFECTIVE_DATE
        {
            get { return m_EFFECTIVE_DATE; }
            set { m_EFFECTIVE_DATE = value; }
        }

        private DateTime m_PROGRESSION_DATE = DateTime.MinValue;
        public DateTime PROGRESSION_DATE
        {
            get { return m_PROGRESSION_DATE; }
            set { m_PROGRESSION_DATE = value; }
        }

        /// <summary>
        /// From here to the end each property carries DataMember, while the class itself and the
        /// members above carry no serialization attribute.
        /// </summary>
        private decimal m_SALARY_WAGE_MAX = decimal.Zero;
        [DataMember]
        public decimal SALARY_WAGE_MAX
        {
            get { return m_SALARY_WAGE_MAX; }
            set { m_SALARY_WAGE_MAX = value; }
        }

        /// <summary>
        /// No check keeps SALARY_WAGE_MIN at or below SALARY_WAGE_MAX; both default to zero.
        /// </summary>
        private decimal m_SALARY_WAGE_MIN = decimal.Zero;
        [DataMember]
        public decimal SALARY_WAGE_MIN
        {
            get { return m_SALARY_WAGE_MIN; }
            set { m_SALARY_WAGE_MIN = value; }
        }

        private string m_OCC_CODE = string.Empty;
        [DataMember]
        public string OCC_CODE
        {
            get { return m_OCC_CODE; }
            set { m_OCC_CODE = value; }
        }

        private string m_JOB_CODE = string.Empty;
        [DataMember]
        public string JOB_CODE
        {
            get { return m_JOB_CODE; }
            set { m_JOB_CODE = value; }
        }

        private string m_EDU_CODE = string.Empty;
        [DataMember]
        public string EDU_CODE
        {
            get { return m_EDU_CODE; }
            set { m_EDU_CODE = value; }
        }

        private string m_ETT_CODE = string.Empty;
        [DataMember]
        public string ETT_CODE
        {
            get { return m_ETT_CODE; }
            set { m_ETT_CODE = value; }
        }

        /// <summary>
        /// Written as DataMember() with parentheses, the same attribute as on its neighbours.
        /// </summary>
        private string m_SCHEME_CODE = string.Empty;
        [DataMember()]
        public string SCHEME_CODE
        {
            get { return m_SCHEME_CODE; }
            set { m_SCHEME_CODE = value; }
        }
        /// <summary>
        /// DEP_TIER and SUNSET_TIER are free text starting empty; nothing here limits their values.
        /// </summary>
        private string m_DEP_TIER = string.Empty;
        [DataMember]
        public string DEP_TIER
        {
            get { return m_DEP_TIER; }
            set { m_DEP_TIER = value; }
        }

        private string m_SUNSET_TIER = string.Empty;
        [DataMember]
        public string SUNSET_TIER
        {
            get { return m_SUNSET_TIER; }
            set { m_SUNSET_TIER = value; }
        }
        /// <summary>
        /// EMP_NO starts empty, so a row never given an employee number reads as an empty string,
        /// not null.
        /// </summary>
        private string m_EMP_NO = string.Empty;
        [DataMember]
        public string EMP_NO
        {
            get { return m_EMP_NO; }
            set { m_EMP_NO = value; }
        }

        /// <summary>
        /// DEP_CODE and DEPARTMENT are kept in separate fields and neither is filled from the
        /// other.
        /// </summary>
        private string m_DEP_CODE = string.Empty;
        [DataMember]
        public string DEP_CODE
        {
            get { return m_DEP_CODE; }
            set { m_DEP_CODE = value; }
        }

        private string m_DEPARTMENT = string.Empty;
        [DataMember]
        public string DEPARTMENT
        {
            get { return m_DEPARTMENT; }
            set { m_DEPARTMENT = value; }
        }


    }
}
