/*
 * Declares the WCF service contract for countries: a DataSet of codes and names, and two Boolean
 * checks on a Country, each taking an AccessToken.
 */
using System;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface ICountryBAL
    {
        #region "LoadCode"
        [OperationContract]
        DataSet LoadCodeandName(AccessToken accesstoken);
        #endregion
        #region "Exit or not"
        [OperationContract]
        Boolean ContainStatutoryCode(Country country, AccessToken accesstoken);
        [OperationContract]
        Boolean ContainStatutory(Country country, AccessToken accesstoken);
        #endregion
    }
}
