namespace Lorrerex.eSolution.ePayroll.GLOutputExcelService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class GLOutputExcelBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.GLOutputExcelService.IGLOutputExcelBAL>, Lorrerex.eSolution.ePayroll.GLOutputExcelService.IGLOutputExcelBAL {
        public GLOutputExcelBALClient() {
        }
        
        public GLOutputExcelBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public GLOutputExcelBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GLOutputExcelBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GLOutputExcelBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public object GenerateByCodeGLDataPeriod(string code, System.Data.DataSet glDataSet, string period, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, string fileFullPath) {
            return base.Channel.GenerateByCodeGLDataPeriod(code, glDataSet, period, accessToken, fileFullPath);
        }
        
        public System.Threading.Tasks.Task<object> GenerateByCodeGLDataPeriodAsync(string code, System.Data.DataSet glDataSet, string period, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, string fileFullPath) {
            return base.Channel.GenerateByCodeGLDataPeriodAsync(code, glDataSet, period, accessToken, fileFullPath);
        }
        
        public object GenerateByGLDataPeriod(System.Data.DataSet glDataSet, string period, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, string fileFullPath) {
            return base.Channel.GenerateByGLDataPeriod(glDataSet, period, accessToken, fileFullPath);
        }
        
        public System.Threading.Tasks.Task<object> GenerateByGLDataPeriodAsync(System.Data.DataSet glDataSet, string period, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, string fileFullPath) {
            return base.Channel.GenerateByGLDataPeriodAsync(glDataSet, period, accessToken, fileFullPath);
        }
        
        public object GenerateByCodeGLUserDefinedDataPeriod(string code, System.Data.DataSet glDataSet, System.Collections.Generic.Dictionary<string, object> userDefinedData, string period, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, string fileFullPath) {
            return base.Channel.GenerateByCodeGLUserDefinedDataPeriod(code, glDataSet, userDefinedData, period, accessToken, fileFullPath);
        }
        
        public System.Threading.Tasks.Task<object> GenerateByCodeGLUserDefinedDataPeriodAsync(string code, System.Data.DataSet glDataSet, System.Collections.Generic.Dictionary<string, object> userDefinedData, string period, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, string fileFullPath) {
            return base.Channel.GenerateByCodeGLUserDefinedDataPeriodAsync(code, glDataSet, userDefinedData, period, accessToken, fileFullPath);
        }
        
        public object GenerateByGLUserDefinedDataPeriod(System.Data.DataSet glDataSet, System.Collections.Generic.Dictionary<string, object> userDefinedData, string period, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, string fileFullPath) {
            return base.Channel.GenerateByGLUserDefinedDataPeriod(glDataSet, userDefinedData, period, accessToken, fileFullPath);
        }
        
        public System.Threading.Tasks.Task<object> GenerateByGLUserDefinedDataPeriodAsync(System.Data.DataSet glDataSet, System.Collections.Generic.Dictionary<string, object> userDefinedData, string period, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, string fileFullPath) {
            return base.Channel.GenerateByGLUserDefinedDataPeriodAsync(glDataSet, userDefinedData, period, accessToken, fileFullPath);
        }
        
        public object GenerateByCodesGLUserDefinedDataPeriod(string[] codes, System.Data.DataSet glDataSet, System.Collections.Generic.Dictionary<string, object> userDefinedData, string period, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, string fileFullPath) {
            return base.Channel.GenerateByCodesGLUserDefinedDataPeriod(codes, glDataSet, userDefinedData, period, accessToken, fileFullPath);
        }
        
        public System.Threading.Tasks.Task<object> GenerateByCodesGLUserDefinedDataPeriodAsync(string[] codes, System.Data.DataSet glDataSet, System.Collections.Generic.Dictionary<string, object> userDefinedData, string period, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, string fileFullPath) {
            return base.Channel.GenerateByCodesGLUserDefinedDataPeriodAsync(codes, glDataSet, userDefinedData, period, accessToken, fileFullPath);
        }
        
        public string GetFileName(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, string code) {
            return base.Channel.GetFileName(accessToken, code);
        }
        
        public System.Threading.Tasks.Task<string> GetFileNameAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, string code) {
            return base.Channel.GetFileNameAsync(accessToken, code);
        }
    }
}
