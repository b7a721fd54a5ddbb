/*
 * Declares the WCF contract for user access data: access rows for a list of users, one user's
 * password, and an edit-payment effective date. Results come back as a DataSet or a string.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using Lorrerex.eSolution.ePayroll.BO;
using System.Data;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IUserAccessBAL
    {
        /// <summary>
        /// A single call takes the whole list of users and returns their access rows in one
        /// DataSet.
        /// </summary>
        [OperationContract]
        DataSet LoadUserAccessbyUser(List<User> users, AccessToken accesstoken);

        [OperationContract]
        String GetUserPassword(User obj, AccessToken accesstoken);

        [OperationContract]
        String GetEditPaymentEffectiveDate(AccessToken accesstoken);

    }
}
