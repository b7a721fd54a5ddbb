namespace Lorrerex.eSolution.ePayroll.LeaveCostLandscapeService {
    using System.Data;
    using System.ServiceModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LeaveCostLandscapeService.ILeaveCostLandscapeBAL")]
    public interface ILeaveCostLandscapeBAL {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILeaveCostLandscapeBAL/LoadData", ReplyAction="http://tempuri.org/ILeaveCostLandscapeBAL/LoadDataResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AllowBackPay))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.User))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.LeaveCostLandscape))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        System.Data.DataSet LoadData(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.LeaveCostLandscape leaveCostLandscape, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILeaveCostLandscapeBAL/LoadData", ReplyAction="http://tempuri.org/ILeaveCostLandscapeBAL/LoadDataResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadDataAsync(Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.LeaveCostLandscape leaveCostLandscape, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Query query);
    }
}
