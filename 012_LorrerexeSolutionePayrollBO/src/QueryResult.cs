using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO 
{
    #region QueryResult
    /// <summary>
    /// Represents the query result.
    /// </summary>
    [DataContract]
    public class QueryResult
    {
        #region Private Member

        /// <summary>
        /// There are no initializers. Strings are null and dates are DateTime.MinValue until set,
        /// both for new objects and for members missing from the payload.
        /// </summary>
        private string _EMP_NO;
        private string _EMP_NAME;
        private DateTime _DOB;
        private string _DEPARTMENT_CODE;
        private string _SEX;
        private DateTime _HIRED_DATE;
        /// <summary>
        /// TERMINATION_DATE is a non-nullable DateTime. An absent termination is therefore carried
        /// as a date value, MinValue by default, never as null.
        /// </summary>
        private DateTime _TERMINATION_DATE;
        /// <summary>
        /// Each s-prefixed string is a separate member from its DateTime. Setting one does not
        /// update the other, so a reader of either form sees only what was set there.
        /// </summary>
        private string _sDOB;
        private string _sHIRED_DATE;
        private string _sTERMINATION_DATE;

        #endregion

        #region Public Properties

        /// <summary>
        /// Get or set the Employee.Code.
        /// </summary>
        [DataMember]
        public string EMP_NO
        {
            get { return _EMP_NO; }
            set { _EMP_NO = value; }
        }

        /// <summary>
        /// Get or set the Employee.Name.
        /// </summary>
        [DataMember]
        public string EMP_NAME
        {
            get { return _EMP_NAME; }
            set { _EMP_NAME = value; }
        }

        /// <summary>
        /// Get or set the Employee.DOB.
        /// </summary>
        [DataMember]
        public DateTime DOB
        {
            get { return _DOB; }
            set { _DOB = value; }
        }

        /// <summary>
        /// Get or set the Employee.Department.
        /// </summary>
        [DataMember]
        public string DEPARTMENT_CODE
        {
            get { return _DEPARTMENT_CODE; }
            set { _DEPARTMENT_CODE = value; }
        }

        /// <summary>
        /// Get or set the Employee.Gender.
        /// </summary>
        [DataMember]
        public string SEX
        {
            get { return _SEX; }
            set { _SEX = value; }
        }

        /// <summary>
        /// Get or set the Employee.HireDate.
        /// </summary>
        [DataMember]
        public DateTime HIRED_DATE
        {
            get { return _HIRED_DATE; }
            set { _HIRED_DATE = value; }
        }

        /// <summary>
        /// Get or set the Employee.TerminationDate.
        /// </summary>
        [DataMember]
        public DateTime TERMINATION_DATE
        {
            get { return _TERMINATION_DATE; }
            set { _TERMINATION_DATE = value; }
        }

        /// <summary>
        /// Get or set the Employee.DOB-String.
        /// </summary>
        [DataMember]
        public string sDOB
        {
            get { return _sDOB; }
            set { _sDOB = value; }
        }

        /// <summary>
        /// Get or set the Employee.HireDate-String.
        /// </summary>
        [DataMember]
        public string sHIRED_DATE
        {
            get { return _sHIRED_DATE; }
            set { _sHIRED_DATE = value; }
        }

        /// <summary>
        /// Get or set the Employee.TerminationDate-String.
        /// </summary>
        [DataMember]
        public string sTERMINATION_DATE
        {
            get { return _sTERMINATION_DATE; }
            set { _sTERMINATION_DATE = value; }
        }

        #endregion

    }
    #endregion
}
