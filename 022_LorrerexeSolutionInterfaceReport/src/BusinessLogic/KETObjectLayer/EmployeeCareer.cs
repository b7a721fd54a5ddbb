/*
 * Holds one salary progression record for an employee: the employee number, a new salary held as a
 * double, and two dates, all serialized through DataMember properties.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer
{
    [DataContract()]
    public class EmployeeCareer
    {
        private string empno=string.Empty;
        private double new_salary=0;
        /// <summary>
        /// Both dates start as new DateTime(), which equals DateTime.MinValue, so an unset date can
        /// only be recognised by comparing it against that value.
        /// </summary>
        private DateTime progression_Date=new DateTime();
        private DateTime Pay_Effective_Date=new DateTime();

        [DataMember()]
        public string EMP_NO
        {
            get { return empno; }
            set { empno = value; }
        }
        [DataMember()]
        public double NEW_SALARY
        {
            get { return new_salary; }
            set { new_salary = value; }
        }
        [DataMember()] 
        public DateTime PROGRESSION_DATE
        {
            get { return progression_Date; }
            set { progression_Date = value; }
        }
        [DataMember()]
        public DateTime PAY_EFFECTIVE_DATE
        {
            get { return Pay_Effective_Date; }
            set { Pay_Effective_Date = value; }
        }
    }
}
