namespace Lorrerex.eSolution.ePayroll.PayPara1Service {
    using System.Data;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PayPara1BALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.PayPara1Service.IPayPara1BAL>, Lorrerex.eSolution.ePayroll.PayPara1Service.IPayPara1BAL {
        
        public PayPara1BALClient() {
        }
        
        public PayPara1BALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public PayPara1BALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PayPara1BALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public PayPara1BALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Profile> LoadProfile(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadProfile(accesstoken);
        }

        public System.Data.DataSet LoadProfileCode(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadProfileCode(accesstoken);
        }
        
        public void LoadPasswordSetting(ref Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadPasswordSetting(ref profile, accesstoken);
        }
        
        public int Insert(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Insert(profile, accesstoken);
        }

        public int Update(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Update(profile, accesstoken);
        }

        public int Delete(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Delete(profile, accesstoken);
        }

        public Lorrerex.eSolution.ePayroll.BO.SystemSetting LoadbyProfileCode(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadbyProfileCode(profile, accesstoken);
        }
        
        public int ReCalculateMVC(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.ReCalculateMVC(profile, accesstoken);
        }
        
        public System.Data.DataSet LoadProrateAllowance(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadProrateAllowance(profile, accesstoken);
        }

        public int SaveMVC(Lorrerex.eSolution.ePayroll.BO.CrossMonth crossmonth, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.MvcNew> mvcs, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.MvcNew> mvcs2, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.SaveMVC(crossmonth, mvcs, mvcs2, accesstoken);
        }

        public int UpdatePayparaFromPasswordSetting(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.UpdatePayparaFromPasswordSetting(profile, accesstoken);
        }
        
        public System.Data.DataSet LoadMVCByProfileCode(Lorrerex.eSolution.ePayroll.BO.MvcNew mvcNew, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadMVCByProfileCode(mvcNew, accesstoken);
        }
        
        public void GetCustomizeSettingByProfileCode(ref Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.GetCustomizeSettingByProfileCode(ref profile, accesstoken);
        }
        
        public System.Data.DataSet LoadIsMVCandMVCAmount(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadIsMVCandMVCAmount(profile, accesstoken);
        }
        
        public void GetCustomizeAllowanceByProfileCodeAndYear(ref Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.GetCustomizeAllowanceByProfileCodeAndYear(ref profile, accesstoken);
        }
        
        public int Update_CustomizeDefaultSetting(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Update_CustomizeDefaultSetting(profile, accesstoken);
        }
        
        public int Update_CustomizeAllowanceSetting(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Update_CustomizeAllowanceSetting(profile, accesstoken);
        }
        
        public int UpdateBankExport(Lorrerex.eSolution.ePayroll.BO.BankExport bankExport, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.UpdateBankExport(bankExport, accesstoken);
        }
        
        public int ReCalculateKFCMVC(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Mvc> lstmvc, Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.ReCalculateKFCMVC(lstmvc, profile, accesstoken);
        }
        
        public string GetBANK_EXPORT_DATE(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetBANK_EXPORT_DATE(accesstoken);
        }
        
        public System.Data.DataSet GetGlobalMessage(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetGlobalMessage(accesstoken);
        }
        
        public bool LoadGDateFormatbyYear(ref Lorrerex.eSolution.ePayroll.BO.SystemSetting systemSetting, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.LoadGDateFormatbyYear(ref systemSetting, accessToken);
        }
        
        public void DeleteOTCeiling(Lorrerex.eSolution.ePayroll.BO.OTCeiling obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteOTCeiling(obj, accesstoken);
        }
        
        public void SaveOTCeiling(Lorrerex.eSolution.ePayroll.BO.OTCeiling obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveOTCeiling(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.OTCeiling> LoadAllOTCeiling(Lorrerex.eSolution.ePayroll.BO.OTCeiling obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllOTCeiling(obj, accesstoken);
        }
        
        public void DeleteRDCeiling(Lorrerex.eSolution.ePayroll.BO.RDCeiling obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteRDCeiling(obj, accesstoken);
        }
        
        public void SaveRDCeiling(Lorrerex.eSolution.ePayroll.BO.RDCeiling obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveRDCeiling(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.RDCeiling> LoadAllRDCeiling(Lorrerex.eSolution.ePayroll.BO.RDCeiling obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllRDCeiling(obj, accesstoken);
        }
        
        public void UpdateAudit(Lorrerex.eSolution.ePayroll.BO.RDCeiling obj, string State, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateAudit(obj, State, accesstoken);
        }
        
        public void DeleteAudit(Lorrerex.eSolution.ePayroll.BO.RDCeiling obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteAudit(obj, accesstoken);
        }
        
        public void UpdateProcessAdvance(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateProcessAdvance(profile, accesstoken);
        }
        
        public System.Data.DataSet LoadProcessAdvancedCode(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadProcessAdvancedCode(ProfileCode, accesstoken);
        }
        
        public System.Data.DataSet LoadLeaveEncashmentSetting(string ProfileCode, string Year, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadLeaveEncashmentSetting(ProfileCode, Year, accesstoken);
        }
        
        public int UpdateIndonesia(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.Query q, Lorrerex.eSolution.ePayroll.BO.Period p, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.UpdateIndonesia(profile, q, p, accesstoken);
        }
    }
}
