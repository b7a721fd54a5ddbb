/*
 * Declares a WCF contract for patch and version lookups. None of its operations takes an access
 * token, and both getters fill a Patch passed by ref.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

using DataAccess;

using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IPatchBAL
    {
        [OperationContract]
        void GetUpdate(ref Patch patch);

        [OperationContract]
        void GetVersionNumber(ref Patch patch);

        [OperationContract]
        void UpdateVersionNo(Patch patch);
    }
}
