/*
 * Public contract for GLCstDepCatMapping records: a filtered load, insert, update and delete.
 * Insert and update return a bool with an error message passed by ref, while delete returns only a
 * bool.
 */
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    public interface IGLCstDepCatMappingBAL
    {
        [OperationContract]
        DataSet Load(GLCstDepCatMapping cstDepCatMapping, AccessToken accesstoken);
        [OperationContract]
        bool Insert(GLCstDepCatMapping cstDepCatMapping, AccessToken acessToken, ref string errMsg);

        [OperationContract]
        bool Update(GLCstDepCatMapping cstDepCatMapping, AccessToken accessToken, ref string errMsg);

        [OperationContract]
        bool Delete(GLCstDepCatMapping cstDepCatMapping, AccessToken accessToken);

    }
}
