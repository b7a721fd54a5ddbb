/*
 * Filters for WorkerMovementRepo; when CheckInDate is null or DateTime.MinValue the repository
 * adds no check-in date condition.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DormeLio.QueryModel
{
    public class WorkerMovementQuery
    {
        public List<string> SectionList { get; set; }
        public List<string> AccomAddrList { get; set; }
        public DateTime? CheckInDate { get; set; }
        public string Period { get; set; }
        public string UserQueries { get; set; }
    }

}
