namespace Lorrerex.eSolution.ePayroll.IrasApiService {
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class IrasApiBALClient : System.ServiceModel.ClientBase<IIrasApiBAL>, IIrasApiBAL {
        
        public IrasApiBALClient() {
        }
        
        public IrasApiBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public IrasApiBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IrasApiBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IrasApiBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string DataTableToJsonWithJavaScriptSerializer(System.Data.DataTable dt) {
            return base.Channel.DataTableToJsonWithJavaScriptSerializer(dt);
        }
        
        public System.Threading.Tasks.Task<string> DataTableToJsonWithJavaScriptSerializerAsync(System.Data.DataTable dt) {
            return base.Channel.DataTableToJsonWithJavaScriptSerializerAsync(dt);
        }
        
        public string DataTableToJsonWithStringBuilder(System.Data.DataTable dt) {
            return base.Channel.DataTableToJsonWithStringBuilder(dt);
        }
        
        public System.Threading.Tasks.Task<string> DataTableToJsonWithStringBuilderAsync(System.Data.DataTable dt) {
            return base.Channel.DataTableToJsonWithStringBuilderAsync(dt);
        }
        
        public System.Collections.Generic.List<System.Data.DataTable> SplitTable(System.Data.DataTable dtEmployee, int batchSize) {
            return base.Channel.SplitTable(dtEmployee, batchSize);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Data.DataTable>> SplitTableAsync(System.Data.DataTable dtEmployee, int batchSize) {
            return base.Channel.SplitTableAsync(dtEmployee, batchSize);
        }
        
        public void InsertBatchData(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.IrasApi> lobj, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.IrasApiDetail> lempObj, Lorrerex.eSolution.ePayroll.BO.AccessToken token) {
            base.Channel.InsertBatchData(lobj, lempObj, token);
        }
        
        public System.Threading.Tasks.Task InsertBatchDataAsync(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.IrasApi> lobj, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.IrasApiDetail> lempObj, Lorrerex.eSolution.ePayroll.BO.AccessToken token) {
            return base.Channel.InsertBatchDataAsync(lobj, lempObj, token);
        }
        
        public System.Data.DataSet LoadIrasApiHeaderByUserIDAndStatusAndCompanyCode(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadIrasApiHeaderByUserIDAndStatusAndCompanyCode(obj, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> LoadIrasApiHeaderByUserIDAndStatusAndCompanyCodeAsync(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadIrasApiHeaderByUserIDAndStatusAndCompanyCodeAsync(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<System.Collections.Generic.List<string>> SendToIras(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.SendToIras(obj, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.List<string>>> SendToIrasAsync(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.SendToIrasAsync(obj, accesstoken);
        }
        
        public void DeleteBatchBeforeInsert(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteBatchBeforeInsert(obj, accesstoken);
        }
        
        public System.Threading.Tasks.Task DeleteBatchBeforeInsertAsync(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.DeleteBatchBeforeInsertAsync(obj, accesstoken);
        }
        
        public System.Data.DataSet GetEmployeeDetailByDocumentID(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetEmployeeDetailByDocumentID(obj, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> GetEmployeeDetailByDocumentIDAsync(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetEmployeeDetailByDocumentIDAsync(obj, accesstoken);
        }
        
        public System.Data.DataSet GetEmployeeDetailPivot(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetEmployeeDetailPivot(obj, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> GetEmployeeDetailPivotAsync(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetEmployeeDetailPivotAsync(obj, accesstoken);
        }
        
        public void InsertBatchDataAndSummary(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.IrasApi> lobj, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.IrasApiDetail> lempObj, System.Data.DataTable dtSummary, Lorrerex.eSolution.ePayroll.BO.AccessToken token) {
            base.Channel.InsertBatchDataAndSummary(lobj, lempObj, dtSummary, token);
        }
        
        public System.Threading.Tasks.Task InsertBatchDataAndSummaryAsync(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.IrasApi> lobj, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.IrasApiDetail> lempObj, System.Data.DataTable dtSummary, Lorrerex.eSolution.ePayroll.BO.AccessToken token) {
            return base.Channel.InsertBatchDataAndSummaryAsync(lobj, lempObj, dtSummary, token);
        }
        
        public System.Data.DataSet GetSummaryByUserIDAndYear(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetSummaryByUserIDAndYear(obj, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> GetSummaryByUserIDAndYearAsync(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetSummaryByUserIDAndYearAsync(obj, accesstoken);
        }
        
        public System.Data.DataSet GetDocumentData(string RecordID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetDocumentData(RecordID, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> GetDocumentDataAsync(string RecordID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetDocumentDataAsync(RecordID, accesstoken);
        }
        
        public System.Data.DataSet GetUserIDByYear(string Year, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetUserIDByYear(Year, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> GetUserIDByYearAsync(string Year, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetUserIDByYearAsync(Year, accesstoken);
        }
        
        public System.Collections.Generic.List<System.Collections.Generic.List<string>> SendToIr21(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.SendToIr21(obj, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Collections.Generic.List<System.Collections.Generic.List<string>>> SendToIr21Async(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.SendToIr21Async(obj, accesstoken);
        }
        
        public System.Data.DataSet GetSubmittedData(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetSubmittedData(obj, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> GetSubmittedDataAsync(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetSubmittedDataAsync(obj, accesstoken);
        }
        
        public System.Data.DataSet GetSubmittedDataDetails(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetSubmittedDataDetails(obj, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> GetSubmittedDataDetailsAsync(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetSubmittedDataDetailsAsync(obj, accesstoken);
        }
        
        public System.Data.DataSet GetSubmittedDataDetailsByPage(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetSubmittedDataDetailsByPage(obj, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> GetSubmittedDataDetailsByPageAsync(Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetSubmittedDataDetailsByPageAsync(obj, accesstoken);
        }
        
        public void CancelSubmittedData(System.Collections.Generic.List<System.Tuple<int, string>> tuples, Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.CancelSubmittedData(tuples, obj, accesstoken);
        }
        
        public System.Threading.Tasks.Task CancelSubmittedDataAsync(System.Collections.Generic.List<System.Tuple<int, string>> tuples, Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.CancelSubmittedDataAsync(tuples, obj, accesstoken);
        }
        
        public System.Data.DataSet GetSubmittedDataDetailsSearch(string EmpNo, Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetSubmittedDataDetailsSearch(EmpNo, obj, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> GetSubmittedDataDetailsSearchAsync(string EmpNo, Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetSubmittedDataDetailsSearchAsync(EmpNo, obj, accesstoken);
        }
        
        public System.Data.DataSet GetSubmittedDataTotalSearch(string EmpNo, Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetSubmittedDataTotalSearch(EmpNo, obj, accesstoken);
        }
        
        public System.Threading.Tasks.Task<System.Data.DataSet> GetSubmittedDataTotalSearchAsync(string EmpNo, Lorrerex.eSolution.ePayroll.BO.IrasApi obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetSubmittedDataTotalSearchAsync(EmpNo, obj, accesstoken);
        }
    }
}
