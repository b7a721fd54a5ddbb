/*
 * Holds one leave entitlement row keyed by employee number and leave code, with a double amount in
 * FULL and a FIN_PERIOD string. Every property is a plain pass-through marked DataMember.
 */
using System.Data.SqlClient;
using System.Runtime.Serialization;

namespace Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer
{
    [DataContract()]
    public class EmployeeLeaveEntitlement
    {
        private string empno=string.Empty;
        private string leavecode=string.Empty;
        /// <summary>
        /// FULL defaults to 0, so a record whose amount was never set reads the same as an explicit
        /// zero entitlement.
        /// </summary>
        private double full=0;
        private string fin_period=string.Empty;
        [DataMember()]
        public string EMP_NO
        {
            get { return empno; }
            set { empno = value; }
        }
        [DataMember()]
        public string LEAVE_CODE
        {
            get { return leavecode; }
            set { leavecode = value; }
        }
        [DataMember()]
        public double FULL
        {
            get { return full; }
            set { full = value; }
        }	 
        [DataMember()]
        public string FIN_PERIOD
        {
            get { return fin_period;}
            set { fin_period = value; }
        }
	}
}
