namespace Lorrerex.eSolution.ePayroll.MultiCurrencyService
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Data;
    using Lorrerex.eSolution.ePayroll.BO;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="MultiCurrencyService.IMultiCurrencyBAL")]
    public interface IMultiCurrencyBAL
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/Settlement_Save", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/Settlement_SaveResponse")]
        void Settlement_Save(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/Settlement_Save", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/Settlement_SaveResponse")]
        System.Threading.Tasks.Task Settlement_SaveAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/Settlement_GetBy_CompanyCode", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/Settlement_GetBy_CompanyCodeResponse")]
        string Settlement_GetBy_CompanyCode(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/Settlement_GetBy_CompanyCode", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/Settlement_GetBy_CompanyCodeResponse")]
        System.Threading.Tasks.Task<string> Settlement_GetBy_CompanyCodeAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/Settlement_GetBy_CompanyCode_ByDataTable", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/Settlement_GetBy_CompanyCode_ByDataTableResponse")]
        System.Data.DataTable Settlement_GetBy_CompanyCode_ByDataTable(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/Settlement_GetBy_CompanyCode_ByDataTable", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/Settlement_GetBy_CompanyCode_ByDataTableResponse")]
        System.Threading.Tasks.Task<System.Data.DataTable> Settlement_GetBy_CompanyCode_ByDataTableAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/Settlement_GetBy_CompanyCode_ByDataTableForTTPayment", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/Settlement_GetBy_CompanyCode_ByDataTableForTTPaymentResponse")]
        System.Data.DataTable Settlement_GetBy_CompanyCode_ByDataTableForTTPayment(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/Settlement_GetBy_CompanyCode_ByDataTableForTTPayment", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/Settlement_GetBy_CompanyCode_ByDataTableForTTPaymentResponse")]
        System.Threading.Tasks.Task<System.Data.DataTable> Settlement_GetBy_CompanyCode_ByDataTableForTTPaymentAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/Settlement_Update", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/Settlement_UpdateResponse")]
        void Settlement_Update(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/Settlement_Update", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/Settlement_UpdateResponse")]
        System.Threading.Tasks.Task Settlement_UpdateAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/Settlement_Delete", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/Settlement_DeleteResponse")]
        void Settlement_Delete(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/Settlement_Delete", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/Settlement_DeleteResponse")]
        System.Threading.Tasks.Task Settlement_DeleteAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/TTPaymentReport_Get", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/TTPaymentReport_GetResponse")]
        System.Data.DataSet TTPaymentReport_Get(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/TTPaymentReport_Get", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/TTPaymentReport_GetResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> TTPaymentReport_GetAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/PaySlip_Get", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/PaySlip_GetResponse")]
        System.Data.DataSet PaySlip_Get(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/PaySlip_Get", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/PaySlip_GetResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> PaySlip_GetAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/PaySlip_TPaySlip_Clear", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/PaySlip_TPaySlip_ClearResponse")]
        void PaySlip_TPaySlip_Clear(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/PaySlip_TPaySlip_Clear", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/PaySlip_TPaySlip_ClearResponse")]
        System.Threading.Tasks.Task PaySlip_TPaySlip_ClearAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/PaySlip_TPaySlip_Save", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/PaySlip_TPaySlip_SaveResponse")]
        void PaySlip_TPaySlip_Save(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/PaySlip_TPaySlip_Save", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/PaySlip_TPaySlip_SaveResponse")]
        System.Threading.Tasks.Task PaySlip_TPaySlip_SaveAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/PivotMultiCurrency_Get", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/PivotMultiCurrency_GetResponse")]
        System.Data.DataSet PivotMultiCurrency_Get(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IMultiCurrencyBAL/PivotMultiCurrency_Get", ReplyAction="http://tempuri.org/IMultiCurrencyBAL/PivotMultiCurrency_GetResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> PivotMultiCurrency_GetAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param);
    }
}
