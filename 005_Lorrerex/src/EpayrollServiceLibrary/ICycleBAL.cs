/*
 * Declares a WCF service contract with two operations that take only an AccessToken and return
 * lists of Cycle objects.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;
namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface ICycleBAL
    {
        [OperationContract]
        List<Cycle> Load(AccessToken accesstoken);
        [OperationContract]
        List<Cycle> LoadforBank(AccessToken accesstoken);
    }
}
