using System;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    /// <summary>
    /// The employee filter of a page's employee list: company, year and its date range, the
    /// session's ad-hoc (XQUERY) and role (UQUERY) clauses, and the chosen employee.
    /// </summary>
    public class EmployeeDataBind
    {
        public string COMPANYCODE { get; set; }
        public int YEAR { get; set; }
        public DateTime FROMDATE { get; set; }
        public DateTime TODATE { get; set; }
        public string XQUERY { get; set; }
        public string UQUERY { get; set; }
        public string SHOW_DDL { get; set; }
        public string ISRESTRICTUSER { get; set; }
        public string USERID { get; set; }
        public string EMPNO { get; set; }
        public string EMPNAME { get; set; }
        /// <summary>The chosen employee's place in the list and the list's length (the move buttons).</summary>
        public int INTCURINDEX { get; set; }
        public int INTTOTALCOUNT { get; set; }
        /// <summary>The employee's e-document file chosen (EDOCUMENT's FILEID and FILENAME).</summary>
        public Int64 FILEID { get; set; }
        public string FILENAME { get; set; }
    }
}
