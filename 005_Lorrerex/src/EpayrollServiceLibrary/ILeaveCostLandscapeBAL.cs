/*
 * Declares a one-operation WCF contract that loads landscape leave-cost data for a company, period
 * and query as a DataSet.
 */
using System.Data;
using System.ServiceModel;

using Lorrerex.eSolution.ePayroll.BO;


namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface ILeaveCostLandscapeBAL
    {
        [OperationContract]
        DataSet LoadData(Company company, AccessToken accesstoken, LeaveCostLandscape leaveCostLandscape, Period period, Query query);
    }
}
