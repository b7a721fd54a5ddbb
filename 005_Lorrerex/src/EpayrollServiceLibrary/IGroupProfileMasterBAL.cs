/*
 * Declares a WCF contract with two Load overloads: one by AccessToken, one by group ID and
 * AccessTokenDB.
 */
using System.Data;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.DAL;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface IGroupProfileMasterBAL
    {
        [OperationContract]
        System.Data.DataSet Load(AccessToken accesstoken);

        /// <summary>
        /// WCF needs unique operation names, so this overload is exposed as LoadByGroupId.
        /// </summary>
        [OperationContract(Name = "LoadByGroupId")]
        System.Data.DataSet Load(string groupId, AccessTokenDB accessTokenDb);
    }

}
