/*
 * Declares the WCF service contract for company bank records: a DataSet load by company and
 * country, then insert, update and delete. It also has two single-record loads that fill a
 * CompanyBank passed by ref and send it back in the reply.
 */
using System;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface ICompanyBankBAL
    {
        #region "Load"
        [OperationContract]
        DataSet LoadbyCompanyandCountry(Company company, AccessToken accesstoken);
        #endregion
        #region "CODE UPDATE FUNCTIONS"
        [OperationContract]
        void Insert(CompanyBank companybank, AccessToken accesstoken);

        [OperationContract]
        void Update(CompanyBank companybank, AccessToken accesstoken);

        [OperationContract]
        void Delete(CompanyBank companybank, AccessToken accesstoken);
        #endregion

        #region "LoadSingle"

        [OperationContract]
        void LoadSingle(ref CompanyBank companybank, AccessToken accesstoken);
        #endregion

        #region "LoadSingleAddress"

        /// <summary>
        /// The Boolean result and the updated ref CompanyBank come back in the same reply, so the
        /// caller reads both from one call.
        /// </summary>
        [OperationContract]
        Boolean LoadSinglebyCompanyCodeandCountry(ref CompanyBank companybank, AccessToken accessToken);
        #endregion
    }
}
