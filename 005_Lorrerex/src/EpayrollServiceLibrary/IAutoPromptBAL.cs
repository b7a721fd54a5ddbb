/*
 * Declares the WCF service contract for prompt data: each operation takes a Prompt, with company,
 * period and query objects added for the date-field lookup, plus an access token. The loads and
 * the lookup return DataSets; the profile update returns a bool.
 */
using System.Data;
using EpayrollServiceLibrary;
using System.ServiceModel;
using ePayroll = Lorrerex.eSolution.ePayroll;

namespace EpayrollServiceLibrary
{
    [ServiceContract()]
    interface IAutoPromptBAL
    {
        [OperationContract()]
        DataSet OpenPromptSetTablebyUserId(ePayroll.BO.Prompt prompt, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        DataSet OpenDataTablebyDateField(ePayroll.BO.Company company, ePayroll.BO.Period period, ePayroll.BO.Prompt promptObj, ePayroll.BO.Query query, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        bool UpdatePromptProfileItem(ePayroll.BO.Prompt promptObj, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        DataSet LoadPromptByUserId(ePayroll.BO.Prompt promptObj, ePayroll.BO.AccessToken accesstoken);
    }
}
