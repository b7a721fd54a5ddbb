/*
 * Declares the WCF service contract for company code mappings. It has a DataSet load, insert and
 * update that report success as a Boolean plus a message, and delete by integer id.
 */
using System;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface ICompanyCodeMappingBAL
    {
        #region "Load"
        [OperationContract]
        DataSet Load(AccessToken accessToken);
        #endregion
        #region "CODE UPDATE FUNCTIONS"
        /// <summary>
        /// errMsg is ref, so the caller's string is sent with the request and replaced by the
        /// service's value in the reply.
        /// </summary>
        [OperationContract]
        Boolean Insert(AccessToken acessToken, CompanyCodeMapping companyCodeMapping, ref string errMsg);

        [OperationContract]
        Boolean Update(AccessToken accessToken, CompanyCodeMapping companyCodeMapping, ref string errMsg);

        [OperationContract]
        Boolean Delete(AccessToken accessToken, int id);
        #endregion
    }
}
