/*
 * Filter for CertifiedWorkerRepo: Period and CategoryList become SQL parameters, while UserQueries
 * is appended to the SQL text unchanged.
 */
using System.Collections.Generic;

namespace Lorrerex.eSolution.ePayroll.DormeLio.QueryModel
{
    public class CertifiedWorkerQuery
    {
        public List<string> CategoryList { get; set; }
        public string Period { get; set; }
        public string UserQueries { get; set; }

    }

}
