/*
 * Internal contract for GLDepActCodeMapping records, shaped like the GLCstDepCatMapping one: a
 * filtered load, an insert and an update that return a bool with errMsg by ref, and a delete that
 * returns only a bool.
 */
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface IGLDepActCodeMappingBAL
    {
        [OperationContract]
        DataSet Load(GLDepActCodeMapping depActCodeMapping, AccessToken accesstoken);
        [OperationContract]
        bool Insert(GLDepActCodeMapping depActCodeMapping, AccessToken acessToken, ref string errMsg);

        [OperationContract]
        bool Update(GLDepActCodeMapping depActCodeMapping, AccessToken accessToken, ref string errMsg);

        [OperationContract]
        bool Delete(GLDepActCodeMapping depActCodeMapping, AccessToken accessToken);
    }
}
