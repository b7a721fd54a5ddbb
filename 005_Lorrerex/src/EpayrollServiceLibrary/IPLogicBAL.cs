using System.ServiceModel;
using System.ServiceModel.Web;
using System.Data;

using DataAccess;

using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    /// <summary>
    /// Unlike the other contracts, Insert and LoadSingle do not take ref, so nothing the service
    /// changes on plogic reaches the caller.
    /// </summary>
    [ServiceContract]
    interface IPLogicBAL
    {
        [OperationContract]
        void Delete(PLogic plogic, AccessToken accesstoken);

        [OperationContract]
        void Insert(PLogic plogic, AccessToken accesstoken);

        [OperationContract]
        DataSet Load(AccessToken accesstoken);

        /// <summary>
        /// Without ref, the loaded values stay on the service side, and the client's object is not
        /// filled.
        /// </summary>
        [OperationContract]
        void LoadSingle(PLogic plogic, AccessToken accesstoken);

        [OperationContract]
        void Update(PLogic plogic, AccessToken accesstoken);
    }
}
