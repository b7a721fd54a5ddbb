/*
 * Declares a WCF contract for inserting, updating, deleting and loading Mapping records, all or by
 * Category.
 */
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;
namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface IMappingBAL
    {
        [OperationContract]
        void Delete(Mapping mapping, AccessToken accesstoken);

        /// <summary>
        /// WCF sends a ref parameter back in the reply, so the caller sees any values the service
        /// sets on the Mapping.
        /// </summary>
        [OperationContract]
        void Insert(ref Mapping mapping, AccessToken accesstoken);

        [OperationContract]
        DataSet Load(AccessToken accesstoken);

        [OperationContract]
        DataSet LoadbyCategory(Category mappingcategory, AccessToken accesstoken);

        [OperationContract]
        void Update(Mapping mapping, AccessToken accesstoken);

     }
}
