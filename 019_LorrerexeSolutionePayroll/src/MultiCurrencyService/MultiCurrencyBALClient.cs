namespace Lorrerex.eSolution.ePayroll.MultiCurrencyService
{
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.Data;
    using Lorrerex.eSolution.ePayroll.BO;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class MultiCurrencyBALClient : System.ServiceModel.ClientBase<IMultiCurrencyBAL>, IMultiCurrencyBAL
    {

        public MultiCurrencyBALClient()
        {
        }

        public MultiCurrencyBALClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public MultiCurrencyBALClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public MultiCurrencyBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public MultiCurrencyBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        public void Settlement_Save(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            base.Channel.Settlement_Save(accessTokenDB, param);
        }

        public System.Threading.Tasks.Task Settlement_SaveAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.Settlement_SaveAsync(accessTokenDB, param);
        }

        public string Settlement_GetBy_CompanyCode(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.Settlement_GetBy_CompanyCode(accessTokenDB, param);
        }

        public System.Threading.Tasks.Task<string> Settlement_GetBy_CompanyCodeAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.Settlement_GetBy_CompanyCodeAsync(accessTokenDB, param);
        }

        public System.Data.DataTable Settlement_GetBy_CompanyCode_ByDataTable(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.Settlement_GetBy_CompanyCode_ByDataTable(accessTokenDB, param);
        }

        public System.Threading.Tasks.Task<System.Data.DataTable> Settlement_GetBy_CompanyCode_ByDataTableAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.Settlement_GetBy_CompanyCode_ByDataTableAsync(accessTokenDB, param);
        }

        public System.Data.DataTable Settlement_GetBy_CompanyCode_ByDataTableForTTPayment(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.Settlement_GetBy_CompanyCode_ByDataTableForTTPayment(accessTokenDB, param);
        }

        public System.Threading.Tasks.Task<System.Data.DataTable> Settlement_GetBy_CompanyCode_ByDataTableForTTPaymentAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.Settlement_GetBy_CompanyCode_ByDataTableForTTPaymentAsync(accessTokenDB, param);
        }

        public void Settlement_Update(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            base.Channel.Settlement_Update(accessTokenDB, param);
        }

        public System.Threading.Tasks.Task Settlement_UpdateAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.Settlement_UpdateAsync(accessTokenDB, param);
        }

        public void Settlement_Delete(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            base.Channel.Settlement_Delete(accessTokenDB, param);
        }

        public System.Threading.Tasks.Task Settlement_DeleteAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.Settlement_DeleteAsync(accessTokenDB, param);
        }

        public System.Data.DataSet TTPaymentReport_Get(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.TTPaymentReport_Get(accessTokenDB, param);
        }

        public System.Threading.Tasks.Task<System.Data.DataSet> TTPaymentReport_GetAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.TTPaymentReport_GetAsync(accessTokenDB, param);
        }

        public System.Data.DataSet PaySlip_Get(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.PaySlip_Get(accessTokenDB, param);
        }

        public System.Threading.Tasks.Task<System.Data.DataSet> PaySlip_GetAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.PaySlip_GetAsync(accessTokenDB, param);
        }

        public void PaySlip_TPaySlip_Clear(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            base.Channel.PaySlip_TPaySlip_Clear(accessTokenDB, param);
        }

        public System.Threading.Tasks.Task PaySlip_TPaySlip_ClearAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.PaySlip_TPaySlip_ClearAsync(accessTokenDB, param);
        }

        public void PaySlip_TPaySlip_Save(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            base.Channel.PaySlip_TPaySlip_Save(accessTokenDB, param);
        }

        public System.Threading.Tasks.Task PaySlip_TPaySlip_SaveAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.PaySlip_TPaySlip_SaveAsync(accessTokenDB, param);
        }

        public System.Data.DataSet PivotMultiCurrency_Get(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.PivotMultiCurrency_Get(accessTokenDB, param);
        }

        public System.Threading.Tasks.Task<System.Data.DataSet> PivotMultiCurrency_GetAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB, System.Collections.Generic.Dictionary<string, object> param)
        {
            return base.Channel.PivotMultiCurrency_GetAsync(accessTokenDB, param);
        }
    }
}
