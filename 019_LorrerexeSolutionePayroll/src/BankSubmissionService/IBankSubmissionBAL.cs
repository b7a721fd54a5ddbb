namespace Lorrerex.eSolution.ePayroll.BankSubmissionService
{
    using System;
    using System.ServiceModel;
    using System.Text;
    using System.Collections.Generic;
    using System.Data;
    using System.Threading.Tasks;
    using Lorrerex.eSolution.ePayroll.BO;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="BankSubmissionService.IBankSubmissionBAL")]

    public interface IBankSubmissionBAL
    {
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankSubmissionBAL/Generate", ReplyAction="http://tempuri.org/IBankSubmissionBAL/GenerateResponse")]
        [ServiceKnownType(typeof(Dictionary<string, object>))]
        [ServiceKnownType(typeof(System.Object[]))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.AccessToken))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.User))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Password[]))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Profile))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeProgression))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock[]))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory[]))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Bank[]))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre[]))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [ServiceKnownType(typeof(StringBuilder))]
        System.Text.StringBuilder Generate(System.Collections.Generic.Dictionary<string, object> param, object[] objList, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankSubmissionBAL/Generate", ReplyAction="http://tempuri.org/IBankSubmissionBAL/GenerateResponse")]
        System.Threading.Tasks.Task<System.Text.StringBuilder> GenerateAsync(System.Collections.Generic.Dictionary<string, object> param, object[] objList, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankSubmissionBAL/Get_CompaniesBanks_By_CompanyCode", ReplyAction="http://tempuri.org/IBankSubmissionBAL/Get_CompaniesBanks_By_CompanyCodeResponse")]
        System.Data.DataTable Get_CompaniesBanks_By_CompanyCode(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankSubmissionBAL/Get_CompaniesBanks_By_CompanyCode", ReplyAction="http://tempuri.org/IBankSubmissionBAL/Get_CompaniesBanks_By_CompanyCodeResponse")]
        System.Threading.Tasks.Task<System.Data.DataTable> Get_CompaniesBanks_By_CompanyCodeAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankSubmissionBAL/Get_OUT_D_H", ReplyAction="http://tempuri.org/IBankSubmissionBAL/Get_OUT_D_HResponse")]
        System.Data.DataTable Get_OUT_D_H(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankSubmissionBAL/Get_OUT_D_H", ReplyAction="http://tempuri.org/IBankSubmissionBAL/Get_OUT_D_HResponse")]
        System.Threading.Tasks.Task<System.Data.DataTable> Get_OUT_D_HAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankSubmissionBAL/GetZakatAllowance", ReplyAction="http://tempuri.org/IBankSubmissionBAL/GetZakatAllowanceResponse")]
        System.Data.DataTable GetZakatAllowance(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankSubmissionBAL/GetZakatAllowance", ReplyAction="http://tempuri.org/IBankSubmissionBAL/GetZakatAllowanceResponse")]
        System.Threading.Tasks.Task<System.Data.DataTable> GetZakatAllowanceAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankSubmissionBAL/GetFormulaCode", ReplyAction="http://tempuri.org/IBankSubmissionBAL/GetFormulaCodeResponse")]
        System.Text.StringBuilder GetFormulaCode(System.Collections.Generic.Dictionary<string, object> param, System.Data.DataTable dt, System.Text.StringBuilder sb);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankSubmissionBAL/GetFormulaCode", ReplyAction="http://tempuri.org/IBankSubmissionBAL/GetFormulaCodeResponse")]
        System.Threading.Tasks.Task<System.Text.StringBuilder> GetFormulaCodeAsync(System.Collections.Generic.Dictionary<string, object> param, System.Data.DataTable dt, System.Text.StringBuilder sb);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankSubmissionBAL/Get_OUTDSK_IBG_H", ReplyAction="http://tempuri.org/IBankSubmissionBAL/Get_OUTDSK_IBG_HResponse")]
        System.Data.DataTable Get_OUTDSK_IBG_H(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankSubmissionBAL/Get_OUTDSK_IBG_H", ReplyAction="http://tempuri.org/IBankSubmissionBAL/Get_OUTDSK_IBG_HResponse")]
        System.Threading.Tasks.Task<System.Data.DataTable> Get_OUTDSK_IBG_HAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankSubmissionBAL/Update_OUTDSK_IBG_D", ReplyAction="http://tempuri.org/IBankSubmissionBAL/Update_OUTDSK_IBG_DResponse")]
        void Update_OUTDSK_IBG_D(System.Collections.Generic.Dictionary<string, object> columns, System.Collections.Generic.Dictionary<string, object> conditions, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankSubmissionBAL/Update_OUTDSK_IBG_D", ReplyAction="http://tempuri.org/IBankSubmissionBAL/Update_OUTDSK_IBG_DResponse")]
        System.Threading.Tasks.Task Update_OUTDSK_IBG_DAsync(System.Collections.Generic.Dictionary<string, object> columns, System.Collections.Generic.Dictionary<string, object> conditions, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankSubmissionBAL/Get_OUTDSK_IBG_D", ReplyAction="http://tempuri.org/IBankSubmissionBAL/Get_OUTDSK_IBG_DResponse")]
        [ServiceKnownType(typeof(Dictionary<string, object>))]
        [ServiceKnownType(typeof(System.Object[]))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Password[]))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock[]))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory[]))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Bank[]))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre[]))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [ServiceKnownType(typeof(System.Text.StringBuilder))]
        System.Data.DataSet Get_OUTDSK_IBG_D(System.Collections.Generic.Dictionary<string, object> columns, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankSubmissionBAL/Get_OUTDSK_IBG_D", ReplyAction="http://tempuri.org/IBankSubmissionBAL/Get_OUTDSK_IBG_DResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> Get_OUTDSK_IBG_DAsync(System.Collections.Generic.Dictionary<string, object> columns, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken);
    }
}
