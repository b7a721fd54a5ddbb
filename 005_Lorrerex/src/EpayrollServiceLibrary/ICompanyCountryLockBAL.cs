/*
 * Declares the WCF service contract for lock state. It loads DataSets either by company, country,
 * year and query or by employee search parameters. It updates lock flags from a list in a single
 * call. The two employee-level operations take an AccessTokenDB, while the period-level ones take
 * an AccessToken.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface ICompanyCountryLockBAL
    {
        #region "Load"

        [OperationContract]
        DataSet LoadbyCompanyandCountryandYearandQuery(CompanyCountryLock companycountrylock, Query query, AccessToken accesstoken);
        #endregion

        #region "Lock UnLockPeriod"

        /// <summary>
        /// Every CompanyCountryLock in the list is sent in one request, so the binding's message
        /// size quota bounds how many periods one call can update.
        /// </summary>
        [OperationContract]
        void UpdateLockByCompanyandCountryandPeriod( List<CompanyCountryLock> companycountrylocklist, AccessToken accesstoken);

        #endregion

        #region "Lock ,Unlock Employee By ID"

        [OperationContract]
        DataSet LoadLockEmployeeByPeriodAndCycle(EmployeeSearchParam obj, AccessTokenDB accesstoken);

        [OperationContract]
        void UpdateLockByID(List<UpdateIsLock> list , AccessTokenDB accesstoken);

        #endregion
    }
}
