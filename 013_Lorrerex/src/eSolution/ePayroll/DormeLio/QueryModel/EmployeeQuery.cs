/*
 * Filter passed to EmployeeRepo; the wages and costing repositories copy only EmpList, Period and
 * UserQueries into it, leaving SectionList and CategoryList unset.
 */
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DormeLio.QueryModel
{
    public class EmployeeQuery
    {
        public List<string> EmpList { get; set; }
        public List<string> SectionList { get; set; }
        public List<string> CategoryList { get; set; }
        public string Period { get; set; }
        public string UserQueries { get; set; }
    }

}
