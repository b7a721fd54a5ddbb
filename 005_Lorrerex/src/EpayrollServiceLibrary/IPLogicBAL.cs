using System.ServiceModel;
using System.ServiceModel.Web;
using System.Data;

using DataAccess;

using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    /// <summary>
    /// Unlike the other contracts, Insert does not take ref, so nothing the service changes on
    /// plogic there reaches the caller.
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
        /// Fills the logic in place and returns it to the caller as a ref parameter.
        /// </summary>
        [OperationContract]
        void LoadSingle(ref PLogic plogic, AccessToken accesstoken);

        [OperationContract]
        void Update(PLogic plogic, AccessToken accesstoken);
    }
}
