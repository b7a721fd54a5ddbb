/*
 * Declares a two-operation WCF service contract returning DataSets: unique countries, and company
 * codes and names filtered by the Profile and a country code.
 */
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface ICompanyCountryBAL
    {
        #region "Load Unique Country"
        [OperationContract]
        DataSet LoadUniqueCountry(AccessToken accesstoken);

        #endregion

        #region "Company Code Country to Country Dropdownlist"

        [OperationContract]
        DataSet LoadCodeandNamebyProfileCodeandCountryCode(Profile profile, AccessToken accesstoken);

        #endregion 

    }
}
