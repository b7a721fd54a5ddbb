using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Data;
using Microsoft.Data;

using DataAccess;
using DataAccess.EpayrollModule;
using DataAccess.Security;

using Lorrerex.Common;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.BLL;
using Lorrerex.eSolution.ePayroll.BLL.Entity;

namespace EpayrollServiceLibrary
{
    /// <summary>
    /// Remote contract that builds pay history data for reports.
    /// </summary>
    [ServiceContract]
    interface IPayhistoryBAL
    {
       
        /// <summary>
        /// All filter lists are serialized into one request, so large employee or department lists
        /// count against message size limits.
        /// </summary>
        [OperationContract]
        DataSet LoadData(Period period, Cycle cycle, Company company, List<Period> periodlst, List<Employee> emplst,
            List<Department> deplst, List<CostCentre> costcentrelst, ReportUtility reportUtil, Query query, AccessToken accesstoken);

    }
}
