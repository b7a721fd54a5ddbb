namespace Lorrerex.eSolution.ePayroll.PayPara1Service
{
    using System.Data;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PayPara1Service.IPayPara1BAL")]
    public interface IPayPara1BAL
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/LoadProfile", ReplyAction="http://tempuri.org/IPayPara1BAL/LoadProfileResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Profile> LoadProfile(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/LoadProfileCode", ReplyAction="http://tempuri.org/IPayPara1BAL/LoadProfileCodeResponse")]
        System.Data.DataSet LoadProfileCode(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/LoadPasswordSetting", ReplyAction="http://tempuri.org/IPayPara1BAL/LoadPasswordSettingResponse")]
        void LoadPasswordSetting(ref Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/Insert", ReplyAction="http://tempuri.org/IPayPara1BAL/InsertResponse")]
        int Insert(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/Update", ReplyAction="http://tempuri.org/IPayPara1BAL/UpdateResponse")]
        int Update(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/Delete", ReplyAction="http://tempuri.org/IPayPara1BAL/DeleteResponse")]
        int Delete(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/LoadbyProfileCode", ReplyAction="http://tempuri.org/IPayPara1BAL/LoadbyProfileCodeResponse")]
        Lorrerex.eSolution.ePayroll.BO.SystemSetting LoadbyProfileCode(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/ReCalculateMVC", ReplyAction="http://tempuri.org/IPayPara1BAL/ReCalculateMVCResponse")]
        int ReCalculateMVC(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/LoadProrateAllowance", ReplyAction="http://tempuri.org/IPayPara1BAL/LoadProrateAllowanceResponse")]
        System.Data.DataSet LoadProrateAllowance(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/SaveMVC", ReplyAction="http://tempuri.org/IPayPara1BAL/SaveMVCResponse")]
        int SaveMVC(Lorrerex.eSolution.ePayroll.BO.CrossMonth crossmonth, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.MvcNew> mvcs, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.MvcNew> mvcs2, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/UpdatePayparaFromPasswordSetting", ReplyAction="http://tempuri.org/IPayPara1BAL/UpdatePayparaFromPasswordSettingResponse")]
        int UpdatePayparaFromPasswordSetting(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/LoadMVCByProfileCode", ReplyAction="http://tempuri.org/IPayPara1BAL/LoadMVCByProfileCodeResponse")]
        System.Data.DataSet LoadMVCByProfileCode(Lorrerex.eSolution.ePayroll.BO.MvcNew mvcNew, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/GetCustomizeSettingByProfileCode", ReplyAction="http://tempuri.org/IPayPara1BAL/GetCustomizeSettingByProfileCodeResponse")]
        void GetCustomizeSettingByProfileCode(ref Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/LoadIsMVCandMVCAmount", ReplyAction="http://tempuri.org/IPayPara1BAL/LoadIsMVCandMVCAmountResponse")]
        System.Data.DataSet LoadIsMVCandMVCAmount(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/GetCustomizeAllowanceByProfileCodeAndYear", ReplyAction="http://tempuri.org/IPayPara1BAL/GetCustomizeAllowanceByProfileCodeAndYearResponse")]
        void GetCustomizeAllowanceByProfileCodeAndYear(ref Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/Update_CustomizeDefaultSetting", ReplyAction="http://tempuri.org/IPayPara1BAL/Update_CustomizeDefaultSettingResponse")]
        int Update_CustomizeDefaultSetting(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/Update_CustomizeAllowanceSetting", ReplyAction="http://tempuri.org/IPayPara1BAL/Update_CustomizeAllowanceSettingResponse")]
        int Update_CustomizeAllowanceSetting(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/UpdateBankExport", ReplyAction="http://tempuri.org/IPayPara1BAL/UpdateBankExportResponse")]
        int UpdateBankExport(Lorrerex.eSolution.ePayroll.BO.BankExport bankExport, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/ReCalculateKFCMVC", ReplyAction="http://tempuri.org/IPayPara1BAL/ReCalculateKFCMVCResponse")]
        int ReCalculateKFCMVC(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Mvc> lstmvc, Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/GetBANK_EXPORT_DATE", ReplyAction="http://tempuri.org/IPayPara1BAL/GetBANK_EXPORT_DATEResponse")]
        string GetBANK_EXPORT_DATE(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/GetGlobalMessage", ReplyAction="http://tempuri.org/IPayPara1BAL/GetGlobalMessageResponse")]
        System.Data.DataSet GetGlobalMessage(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/LoadGDateFormatbyYear", ReplyAction="http://tempuri.org/IPayPara1BAL/LoadGDateFormatbyYearResponse")]
        bool LoadGDateFormatbyYear(ref Lorrerex.eSolution.ePayroll.BO.SystemSetting systemSetting, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/DeleteOTCeiling", ReplyAction="http://tempuri.org/IPayPara1BAL/DeleteOTCeilingResponse")]
        void DeleteOTCeiling(Lorrerex.eSolution.ePayroll.BO.OTCeiling obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/SaveOTCeiling", ReplyAction="http://tempuri.org/IPayPara1BAL/SaveOTCeilingResponse")]
        void SaveOTCeiling(Lorrerex.eSolution.ePayroll.BO.OTCeiling obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/LoadAllOTCeiling", ReplyAction="http://tempuri.org/IPayPara1BAL/LoadAllOTCeilingResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.OTCeiling> LoadAllOTCeiling(Lorrerex.eSolution.ePayroll.BO.OTCeiling obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/DeleteRDCeiling", ReplyAction="http://tempuri.org/IPayPara1BAL/DeleteRDCeilingResponse")]
        void DeleteRDCeiling(Lorrerex.eSolution.ePayroll.BO.RDCeiling obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/SaveRDCeiling", ReplyAction="http://tempuri.org/IPayPara1BAL/SaveRDCeilingResponse")]
        void SaveRDCeiling(Lorrerex.eSolution.ePayroll.BO.RDCeiling obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/LoadAllRDCeiling", ReplyAction="http://tempuri.org/IPayPara1BAL/LoadAllRDCeilingResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.RDCeiling> LoadAllRDCeiling(Lorrerex.eSolution.ePayroll.BO.RDCeiling obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/UpdateAudit", ReplyAction="http://tempuri.org/IPayPara1BAL/UpdateAuditResponse")]
        void UpdateAudit(Lorrerex.eSolution.ePayroll.BO.RDCeiling obj, string State, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/DeleteAudit", ReplyAction="http://tempuri.org/IPayPara1BAL/DeleteAuditResponse")]
        void DeleteAudit(Lorrerex.eSolution.ePayroll.BO.RDCeiling obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/UpdateProcessAdvance", ReplyAction="http://tempuri.org/IPayPara1BAL/UpdateProcessAdvanceResponse")]
        void UpdateProcessAdvance(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/LoadProcessAdvancedCode", ReplyAction="http://tempuri.org/IPayPara1BAL/LoadProcessAdvancedCodeResponse")]
        System.Data.DataSet LoadProcessAdvancedCode(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/LoadLeaveEncashmentSetting", ReplyAction="http://tempuri.org/IPayPara1BAL/LoadLeaveEncashmentSettingResponse")]
        System.Data.DataSet LoadLeaveEncashmentSetting(string ProfileCode, string Year, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPayPara1BAL/UpdateIndonesia", ReplyAction="http://tempuri.org/IPayPara1BAL/UpdateIndonesiaResponse")]
        int UpdateIndonesia(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.Query q, Lorrerex.eSolution.ePayroll.BO.Period p, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
    }
}
