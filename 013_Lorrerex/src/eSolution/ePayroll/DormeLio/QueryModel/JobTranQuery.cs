/*
 * Filters for job transaction queries: period, section, category, pay cycle and employee lists,
 * plus UserQueries text. DateFrom and DateTo give the inclusive calendar bounds of the period
 * month.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DormeLio.QueryModel
{
    public class JobTranQuery
    {
        public string Period { get; set; }
        public List<string> SectionList { get; set; }
        public List<string> CategoryList { get; set; }
        public List<string> PayCycleList { get; set; }
        public List<string> EmpList { get; set; }
        public string UserQueries { get; set; }


        public DateTime DateFrom
        {
            get
            {
                // Period is read as yyyyMM, e.g. "202404" gives year 2024 and month 4; a null or
                // short Period throws here.
                var year = int.Parse(Period.Substring(0, 4));
                var month = int.Parse(Period.Substring(4, 2));

                var dateFrom = new DateTime(year, month, 1);

                return dateFrom;
            }
        }
        public DateTime DateTo
        {
            get
            {
                var year = int.Parse(Period.Substring(0, 4));
                var month = int.Parse(Period.Substring(4, 2));

                var date = new DateTime(year, month, 1);

                // From 1 Apr 2024 this steps to 1 May and back to 30 Apr, so month lengths need no
                // table.
                date = date.AddMonths(1);
                return date.AddDays(-1);
            }
        }
    }
}
