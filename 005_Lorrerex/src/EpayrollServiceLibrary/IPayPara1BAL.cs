/*
 * Declares the WCF service contract for profile-based payroll parameters. It covers profiles and
 * password settings, MVC, customize and allowance settings, bank export, OT and RD ceilings with
 * their audit, process-advance and leave-encashment settings. Most write operations return an int.
 * Several loads fill a Profile or SystemSetting passed by ref rather than returning a value.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Data;

using DataAccess;

using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IPayPara1BAL
    {
        [OperationContract]
        List<Profile> LoadProfile(AccessToken accesstoken);

        [OperationContract]
        DataSet LoadProfileCode(AccessToken accesstoken);

        [OperationContract]
        void LoadPasswordSetting(ref Profile profile, AccessToken accesstoken);

        [OperationContract]
        int Insert(Profile profile, AccessToken accesstoken);

        [OperationContract]
        int Update(Profile profile, AccessToken accesstoken);

        [OperationContract]
        int Delete(Profile profile, AccessToken accesstoken);

        [OperationContract]
        SystemSetting LoadbyProfileCode(Profile profile, AccessToken accesstoken);


        
        [OperationContract]
        Int32 ReCalculateMVC(Profile profile, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadProrateAllowance(Profile profile, AccessToken accesstoken);

        [OperationContract]
        Int32 SaveMVC(CrossMonth crossmonth, List<MvcNew> mvcs, List<MvcNew> mvcs2, AccessToken accesstoken);


        [OperationContract]
        Int32 UpdatePayparaFromPasswordSetting(Profile profile, AccessToken accesstoken);


        [OperationContract]
        DataSet LoadMVCByProfileCode(MvcNew mvcNew, AccessToken accesstoken);


        [OperationContract]
        void GetCustomizeSettingByProfileCode(ref Profile profile, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadIsMVCandMVCAmount(Profile profile, AccessToken accesstoken);

        [OperationContract]
        void GetCustomizeAllowanceByProfileCodeAndYear(ref Profile profile, AccessToken accesstoken);


        [OperationContract]
        int Update_CustomizeDefaultSetting(Profile profile, AccessToken accesstoken);


        [OperationContract]
        int Update_CustomizeAllowanceSetting(Profile profile, AccessToken accesstoken);

        [OperationContract]
        int UpdateBankExport(BankExport bankExport, AccessToken accesstoken);

        [OperationContract]
        int ReCalculateKFCMVC(List<Mvc> lstmvc, Profile profile, AccessToken accesstoken);


        [OperationContract]
        String GetBANK_EXPORT_DATE(AccessToken accesstoken);

        [OperationContract]
        DataSet GetGlobalMessage(AccessToken accesstoken);


        [OperationContract]
        bool LoadGDateFormatbyYear(ref SystemSetting systemSetting, AccessToken accessToken);

        [OperationContract]
        void DeleteOTCeiling(OTCeiling obj, AccessToken accesstoken);

        [OperationContract]
        void SaveOTCeiling(OTCeiling obj, AccessToken accesstoken);

        [OperationContract]
        List<OTCeiling> LoadAllOTCeiling(OTCeiling obj, AccessToken accesstoken);


        [OperationContract]
        void DeleteRDCeiling(RDCeiling obj, AccessToken accesstoken);

        [OperationContract]
        void SaveRDCeiling(RDCeiling obj, AccessToken accesstoken);

        [OperationContract]
        List<RDCeiling> LoadAllRDCeiling(RDCeiling obj, AccessToken accesstoken);


        [OperationContract]
        void UpdateAudit(RDCeiling obj, String State, AccessToken accesstoken);

        [OperationContract]
        void DeleteAudit(RDCeiling obj, AccessToken accesstoken);

        [OperationContract]
        void UpdateProcessAdvance(Profile profile, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadProcessAdvancedCode(String ProfileCode, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadLeaveEncashmentSetting(String ProfileCode, String Year, AccessToken accesstoken);

        [OperationContract]
        int UpdateIndonesia(Profile profile, Query q, Period p, AccessToken accesstoken);
    }
}
