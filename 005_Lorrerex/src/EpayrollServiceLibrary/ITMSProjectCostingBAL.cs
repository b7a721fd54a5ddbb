/*
 * Declares the WCF contract for the project costing report of a period, and for system log rows
 * selected by a period string.
 */
using System.Collections.Generic;
using System.ServiceModel;

using Lorrerex.eSolution.ePayroll.BO;
using System.Data;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface ITMSProjectCostingBAL
    {
        /// <summary>
        /// Because companyName is a ref string, the service can return a company name in the same
        /// reply as the DataSet.
        /// </summary>
        [OperationContract]
        DataSet GenerateProjectCostingReport(Period period, Dictionary<string, object> param, AccessToken accesstoken, ref string companyName);

        [OperationContract]
        System.Data.DataSet GetLogSystemByPeriod(string period, AccessToken accesstoken);
    }
}
