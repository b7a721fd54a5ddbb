/*
 * Holds one employee's hours and seven fixed-slot figures, FixOT1 to FixOT7, as doubles, along
 * with department and section strings; HasOTRecord is a separate flag that nothing here derives
 * from the numbers.
 */
namespace Lorrerex.eSolution.ePayroll.Adapters
{
    public class EmployeeOTData
    {
        public string EmpNo { get; set; }
        public string Emp_Name { get; set; }
        public double Hours { get; set; }
        public double FixOT1 { get; set; }
        public double FixOT2 { get; set; }
        public double FixOT3 { get; set; }
        public double FixOT4 { get; set; }
        public double FixOT5 { get; set; }
        public double FixOT6 { get; set; }
        public double FixOT7 { get; set; }
        public bool HasOTRecord { get; set; }
        public string Dept { get; set; }
        public string Sec { get; set; }
    }
}
