using System.Collections.Generic;
using System.Linq;
using Lorrerex.eSolution.ePayroll.DormeLio.Model;
using Lorrerex.eSolution.ePayroll.DormeLio.QueryModel;

namespace Lorrerex.eSolution.ePayroll.DormeLio.Repository
{
    /// <summary>
    /// A repository interface to fetch data from the server database.  
    /// </summary>   
    public interface ICertifiedWorkerRepo
    {
        /// <summary>
        /// This method is used to fetch CertifiedWorker model classes from the server database according to the request query model class.
        /// </summary>        
        IEnumerable<CertifiedWorker> GetCertifiedWorkersByQuery(CertifiedWorkerQuery query);
    }
}
