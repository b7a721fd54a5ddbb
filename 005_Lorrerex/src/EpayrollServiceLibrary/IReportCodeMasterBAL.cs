/*
 * Declares a WCF service contract with two operations that return DataSets; the first takes an
 * AccessToken, the second an AccessTokenDB.
 */
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IReportCodeMasterBAL
    {
        [OperationContract]
        DataSet LoadCodeandDescriptionandHeaderforEmployee(AccessToken accesstoken);
        [OperationContract]
        DataSet LoadDataByTableName(ReportCodeM obj, AccessTokenDB accesstoken);
    }
}
