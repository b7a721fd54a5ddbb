/*
 * Pairs an employee status string with an integer count.
 */
namespace Payroll.OL
{
    class EmpStatus
    {
        public string EMP_STATUS { get; set; }
        public int count { get; set; }
    }
}
