/*
 * Declares the WCF service contract for per-profile settings. Reads either fill a SystemSetting
 * passed by ref or return a DataSet, and writes send a SystemSetting together with several typed
 * lists in one request. UpdateCompanyMiscSetupAll_My takes fewer lists than
 * UpdateCompanyMiscSetupAll, and the two ceiling updates take only a SystemSetting.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface ICompanyMiscParameterBAL
    {
        #region "Load"
        [OperationContract]
        void LoadMiscDataByProflieCode(ref SystemSetting systemsetting, AccessToken accesstoken);
        [OperationContract]
        DataSet LoadDatabyProfileCode(Profile proflie, AccessToken accesstoken);

        #endregion
        #region

        /// <summary>
        /// All six lists and the SystemSetting go in one message, so the binding's message size
        /// quota applies to their combined size.
        /// </summary>
        [OperationContract]
        void UpdateCompanyMiscSetupAll
        (
            SystemSetting systemobj,
            List<PayparaShift> lstshift,
            List<PayparaOverTime> lstpayparaOT,
            List<PayparaDayRate> lstDayRate,
            List<PayparaRestDay> lstrestday,
            List<PayparaRestDaySg> lstrestDaySg,
            List<PayparaNpl> lstLv,
            AccessToken accesstoken
        );
        #endregion
        #region "UpdateCompanyMiscSetupAllMy"
        [OperationContract]
        void UpdateCompanyMiscSetupAll_My(SystemSetting systemobj, List<PayparaShift> lstshift, List<PayparaOverTime> lstpayparaOT, List<PayparaDayRate> lstDayRate, List<PayparaRestDay> lstrestday, AccessToken accesstoken);


        [OperationContract]
        void UpdateOTCeilingMY(SystemSetting obj, AccessToken accesstoken);

        [OperationContract]
        void UpdateRDCeilingMY(SystemSetting obj, AccessToken accesstoken);

        #endregion

    }
}
