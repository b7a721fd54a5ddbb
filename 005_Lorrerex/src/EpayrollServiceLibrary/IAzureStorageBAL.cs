/*
 * WCF contract with one operation that returns a DataSet for an access token.
 */
using System.Data;
using System.ServiceModel;
using ePayroll = Lorrerex.eSolution.ePayroll;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IAzureStorageBAL
    {
        [OperationContract]
        DataSet Load(ePayroll.BO.AccessToken accesstoken);
    }
}
