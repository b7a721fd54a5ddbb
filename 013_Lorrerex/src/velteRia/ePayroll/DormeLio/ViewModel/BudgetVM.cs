/*
 * Budget report shape, one instance per category. It carries the general and non-general grade
 * code lists and, per project, grade amounts keyed by grade code plus Group_All, M_All, Gross, Tpt
 * and Total.
 */
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DormeLio.ViewModel
{
    public class BudgetVM
    {
        public string Category { get; set; }
        public List <string> GeneralGradeCodes { get; set; }
        public List<string> NonGeneralGradeCodes { get; set; }
        public List<ProjectGrades> ProjectGrades { get; set; }
    }

    public class ProjectGrades
    {
        public string Project { get; set; }
        /// <summary>
        /// General-worker grades and other grades are held in separate string-keyed dictionaries.
        /// Their nullable values let a grade carry no amount.
        /// </summary>
        public Dictionary<string, decimal?> GeneralWorkersGrades { get; set; }
        public Dictionary<string, decimal?> Grades { get; set; }
        public decimal? Group_All { get; set; }
        public decimal? M_All { get; set; }
        public decimal? Gross { get; set; }
        public decimal? Tpt { get; set; }
        public decimal? Total { get; set; }
    }
}
