/*
 * Declares the WCF contract for template headers: listing them, loading one, listing table names,
 * and changing one header at a time, each call with an AccessToken.
 */
using System.ServiceModel;

using Lorrerex.eSolution.ePayroll.BO;
using System.Data;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface ITHeaderBAL
    {
        [OperationContract]
        void Delete(THeader theader, AccessToken accesstoken);

        /// <summary>
        /// Insert and LoadSingle pass the header by ref, so the service's version of it is
        /// serialized back into the caller's variable.
        /// </summary>
        [OperationContract]
        void Insert(ref THeader theader, AccessToken accesstoken);

        [OperationContract]
        DataSet Load(AccessToken accesstoken);

        [OperationContract]
        void LoadSingle(ref THeader theader, AccessToken accesstoken);

        [OperationContract]
        void Update(THeader theader, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadTableName(AccessToken accesstoken);
    }
}
