/*
 * Declares the WCF service contract for adding, loading, updating and deleting PGlobal records,
 * each call carrying an AccessToken. Insert and LoadSingle take the PGlobal by ref, so changes the
 * service makes to it return to the caller.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Data;

using DataAccess;

using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IPGlobalBAL
    {
        [OperationContract]
        void Delete(PGlobal pglobal, AccessToken accesstoken);

        [OperationContract]
        void Insert(ref PGlobal pglobal, AccessToken accesstoken);

        [OperationContract]
        DataSet Load(AccessToken accesstoken);

        [OperationContract]
        void LoadSingle(ref PGlobal pglobal, AccessToken accesstoken);

        [OperationContract]
        void Update(PGlobal pglobal, AccessToken accesstoken);
    }
}
