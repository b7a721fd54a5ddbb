/*
 * Declares the WCF contract for template conditions. Conditions are read all at once, by template
 * header, or by template name, and are written one at a time with an AccessToken on every call.
 */
using System.ServiceModel;

using Lorrerex.eSolution.ePayroll.BO;
using System.Data;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface ITConditionBAL
    {
        [OperationContract]
        void Delete(TCondition tcondition, AccessToken accesstoken);

        /// <summary>
        /// The condition is passed by ref, so any values the service sets on it during the insert
        /// come back to the caller in the reply.
        /// </summary>
        [OperationContract]
        void Insert(ref TCondition tcondition, AccessToken accesstoken);

        [OperationContract]
        DataSet Load(AccessToken accesstoken);

        [OperationContract]
        DataSet LoadbyTHeader(THeader theader, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadbyTemplateName(AccessToken accesstoken);

        [OperationContract]
        void Update(TCondition tcondition, AccessToken accesstoken);
    }
}
