/*
 * A flat, serializable summary of one employee: identity, company and department codes, a fund
 * account number and a hire date. Each property is a direct pass-through to a private field with
 * no checks.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.ePayroll.BO
{
    [DataContract()]
    public class EmployeeInfo
    {

        /// <summary>
        /// Every string field starts as string.Empty rather than null, so reading a property on a
        /// new instance gives empty text.
        /// </summary>
        private string _EMP_NO = string.Empty;
        private string _EMP_NAME = string.Empty;
        private string _NEW_IC = string.Empty ;
        private string _COMPANYCODE = string.Empty;
        /// <summary>
        /// new DateTime() is DateTime.MinValue. DateTime cannot be null, so an unset HIRED_DATE
        /// reads as that minimum value.
        /// </summary>
        private DateTime _HIRED_DATE = new DateTime();
        private string _FUND_AC_NO = string.Empty;
        private string _DEPARTMENT_CODE = string.Empty;

        [DataMember()]
        public string EMP_NO
        {
            get { return _EMP_NO; }
            set { _EMP_NO = value; }
        }
        [DataMember()]
        public string EMP_NAME
        {
            get { return _EMP_NAME; }
            set { _EMP_NAME = value; }
        }
        [DataMember()]
        public string NEW_IC
        {
            get { return _NEW_IC; }
            set { _NEW_IC = value; }
        }

        [DataMember()]
        public string COMPANYCODE
        {
            get { return _COMPANYCODE; }
            set { _COMPANYCODE = value; }
        }

        [DataMember()]
        public DateTime HIRED_DATE
        {
            get { return _HIRED_DATE; }
            set { _HIRED_DATE = value; }
        }
        [DataMember()]
        public string FUND_AC_NO
        {
            get { return _FUND_AC_NO; }
            set { _FUND_AC_NO = value; }
        }

        [DataMember()]
        public string DEPARTMENT_CODE
        {
            get { return _DEPARTMENT_CODE; }
            set { _DEPARTMENT_CODE = value; }
        }



    }
}
