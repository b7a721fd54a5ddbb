/*
 * Declares a WCF contract for reading and saving field defaults per page. The page string keys
 * both calls, and the values are sent as a single JSON string.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Data;


using DataAccess;

using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IPageFieldDefaultBAL
    {
         [OperationContract]        
        DataSet LoadByEmployeeAndPage(AccessToken accesstoken, string PAGE);
        [OperationContract]
         void SavePageFieldDefault(AccessToken accesstoken, string PAGE, string JSON_FIELD_VALUE);
    }
}
