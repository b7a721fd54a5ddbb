/*
 * Public contract for GLCustomMapping records: loading all, all conditions, by filter or by ID,
 * plus insert, update and delete. All three writes return a bool and pass errMsg by ref, so the
 * service's error text reaches the caller.
 */
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    public interface IGLCustomMappingBAL
    {
        /// <summary>
        /// LoadAll needs only the token, while the other loads take a GLCustomMapping as their
        /// input.
        /// </summary>
        [OperationContract]
        DataSet LoadAll(AccessToken accesstoken);
        [OperationContract]
        DataSet LoadAllCondition(GLCustomMapping glCustomMapping, AccessToken accesstoken);
        [OperationContract]
        DataSet Load(GLCustomMapping glCustomMapping, AccessToken accesstoken);
        [OperationContract]
        DataSet LoadByID(GLCustomMapping glCustomMapping, AccessToken accesstoken);
        [OperationContract]
        bool Insert(GLCustomMapping glCustomMapping, AccessToken acessToken, ref string errMsg);
        [OperationContract]
        bool Update(GLCustomMapping glCustomMapping, AccessToken accessToken, ref string errMsg);
        [OperationContract]
        bool Delete(GLCustomMapping glCustomMapping, AccessToken accessToken, ref string errMsg);
    }
}
