/*
 * Declares the WCF contract for deleting table-ref data, either with only the access token or for
 * a given user ID.
 */
using System;
using System.ServiceModel;

using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface ITableRefBAL
    {
        [OperationContract]
        void Delete(AccessToken accesstoken);

        [OperationContract]
        void DeleteByUserID(String UserId, AccessToken accesstoken);
    }
}
