/*
 * Declares a WCF contract that loads mapping rows as DataSets, either for one Category or for the
 * mapping categories of a given format string.
 */
using System.Data;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.DAL;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface ILabourSurveyBAL
    {
        [OperationContract]
        System.Data.DataSet LoadMappingbyCategory(Category category, AccessToken accesstoken);

        [OperationContract]
        System.Data.DataSet LoadMappingCategory(string format, AccessToken accesstoken);
    }

}
