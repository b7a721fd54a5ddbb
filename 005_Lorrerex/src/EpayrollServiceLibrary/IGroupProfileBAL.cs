/*
 * Declares a one-operation WCF contract that returns profile IDs and names as a DataSet for the
 * caller's AccessToken.
 */
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;



namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface IGroupProfileBAL
    {
        [OperationContract]
        DataSet LoadProfileIDandProfileName(AccessToken accesstoken);
    }


}
