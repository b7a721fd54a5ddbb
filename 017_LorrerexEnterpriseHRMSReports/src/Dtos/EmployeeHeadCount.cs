/*
 * Holds one head-count row: three strings that default to empty, so they are never null unless
 * assigned, and three integer counters that start at zero.
 */
namespace Lorrerex.Enterprise.HRMS.Reports.Dtos
{
    public class EmployeeHeadCount
    {
        public string EmpNo { get; set; } = "";
        public string Period { get; set; } = "";
        public string Value { get; set; } = "";
        public int Hired { get; set; } = 0;        // hired new
        public int Active { get; set; } = 0;        // work
        public int Resigned { get; set; } = 0;      // resigned
    }
}
