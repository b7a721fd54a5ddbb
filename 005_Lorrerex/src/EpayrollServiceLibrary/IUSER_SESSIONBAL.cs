/*
 * Declares the WCF contract for session and head-count queries. Each operation takes an
 * AccessTokenDB and a dictionary of parameters. The three reads return their results as strings
 * rather than typed values.
 */
using System.Collections.Generic;
using System.ServiceModel;

using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IUSER_SESSIONBAL
    {
        /// <summary>
        /// Values in param are typed as object, so their runtime types must be serializable and
        /// known to the contract, or the call fails.
        /// </summary>
        [OperationContract]
        string GetAllActiveSessions(AccessTokenDB accessTokenDB,Dictionary<string, object> param);

        [OperationContract]
        string GetActiveUserCount(AccessTokenDB accessTokenDB, Dictionary<string, object> param);

        [OperationContract]
        string GetSubscribedUserCount(AccessTokenDB accessTokenDB, Dictionary<string, object> param);

        [OperationContract]
        void HeadCount_SaveUpdate(AccessTokenDB accessTokenDB, Dictionary<string, object> param);
    }
}
