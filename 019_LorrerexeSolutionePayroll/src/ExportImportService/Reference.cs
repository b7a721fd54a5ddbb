namespace Lorrerex.eSolution.ePayroll.ExportImportService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ValidateAndDeleteRecord", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ValidateAndDeleteRecordRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.Data.DataTable dt;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string tableName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public int projectStartYear;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public System.Text.StringBuilder successMsgBuilder;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public System.Text.StringBuilder errorMsgBuilder;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public Lorrerex.eSolution.ePayroll.BO.PHeader pHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken;
        
        public ValidateAndDeleteRecordRequest() {
        }
        
        public ValidateAndDeleteRecordRequest(System.Data.DataTable dt, string tableName, int projectStartYear, System.Text.StringBuilder successMsgBuilder, System.Text.StringBuilder errorMsgBuilder, Lorrerex.eSolution.ePayroll.BO.PHeader pHeader, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            this.dt = dt;
            this.tableName = tableName;
            this.projectStartYear = projectStartYear;
            this.successMsgBuilder = successMsgBuilder;
            this.errorMsgBuilder = errorMsgBuilder;
            this.pHeader = pHeader;
            this.accesstoken = accesstoken;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ValidateAndDeleteRecordResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public class ValidateAndDeleteRecordResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.Text.StringBuilder successMsgBuilder;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public System.Text.StringBuilder errorMsgBuilder;
        
        public ValidateAndDeleteRecordResponse() {
        }
        
        public ValidateAndDeleteRecordResponse(System.Text.StringBuilder successMsgBuilder, System.Text.StringBuilder errorMsgBuilder) {
            this.successMsgBuilder = successMsgBuilder;
            this.errorMsgBuilder = errorMsgBuilder;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class ExportImportBALClient : System.ServiceModel.ClientBase<IExportImportBAL>, IExportImportBAL {
        
        public ExportImportBALClient() {
        }
        
        public ExportImportBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public ExportImportBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ExportImportBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public ExportImportBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ReadExcellDataAndReturnDataSetResponse IExportImportBAL.ReadExcellDataAndReturnDataSet(ReadExcellDataAndReturnDataSetRequest request) {
            return base.Channel.ReadExcellDataAndReturnDataSet(request);
        }
        
        public System.Data.DataSet ReadExcellDataAndReturnDataSet(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, ref System.Collections.Generic.List<string> exporttablename, ref Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            ReadExcellDataAndReturnDataSetRequest inValue = new ReadExcellDataAndReturnDataSetRequest();
            inValue.pheader = pheader;
            inValue.exporttablename = exporttablename;
            inValue.obj = obj;
            inValue.accesstoken = accesstoken;
            ReadExcellDataAndReturnDataSetResponse retVal = ((IExportImportBAL)(this)).ReadExcellDataAndReturnDataSet(inValue);
            exporttablename = retVal.exporttablename;
            obj = retVal.obj;
            return retVal.ReadExcellDataAndReturnDataSetResult;
        }
        
        public System.Threading.Tasks.Task<ReadExcellDataAndReturnDataSetResponse> ReadExcellDataAndReturnDataSetAsync(ReadExcellDataAndReturnDataSetRequest request) {
            return base.Channel.ReadExcellDataAndReturnDataSetAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportDataSetDataToTableResponse IExportImportBAL.ImportDataSetDataToTable(ImportDataSetDataToTableRequest request) {
            return base.Channel.ImportDataSetDataToTable(request);
        }
        
        public void ImportDataSetDataToTable(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, System.Data.DataSet ds, ref string Status, ref Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ errobj, string tablename, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken, bool delete) {
            ImportDataSetDataToTableRequest inValue = new ImportDataSetDataToTableRequest();
            inValue.pheader = pheader;
            inValue.ds = ds;
            inValue.Status = Status;
            inValue.errobj = errobj;
            inValue.tablename = tablename;
            inValue.accesstoken = accesstoken;
            inValue.delete = delete;
            ImportDataSetDataToTableResponse retVal = ((IExportImportBAL)(this)).ImportDataSetDataToTable(inValue);
            Status = retVal.Status;
            errobj = retVal.errobj;
        }
        
        public System.Threading.Tasks.Task<ImportDataSetDataToTableResponse> ImportDataSetDataToTableAsync(ImportDataSetDataToTableRequest request) {
            return base.Channel.ImportDataSetDataToTableAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImportMultipleTableResponse IExportImportBAL.ImportMultipleTable(ImportMultipleTableRequest request) {
            return base.Channel.ImportMultipleTable(request);
        }
        
        public void ImportMultipleTable(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, System.Data.DataSet ds, ref string Status, ref Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ errobj, string tablename, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken, bool delete) {
            ImportMultipleTableRequest inValue = new ImportMultipleTableRequest();
            inValue.pheader = pheader;
            inValue.ds = ds;
            inValue.Status = Status;
            inValue.errobj = errobj;
            inValue.tablename = tablename;
            inValue.accesstoken = accesstoken;
            inValue.delete = delete;
            ImportMultipleTableResponse retVal = ((IExportImportBAL)(this)).ImportMultipleTable(inValue);
            Status = retVal.Status;
            errobj = retVal.errobj;
        }
        
        public System.Threading.Tasks.Task<ImportMultipleTableResponse> ImportMultipleTableAsync(ImportMultipleTableRequest request) {
            return base.Channel.ImportMultipleTableAsync(request);
        }
        
        public bool GenerateEmpProsData(string ServerName, string DbName, string UserID, string Pw, bool bWithTrans, bool bIsEncryptData, Lorrerex.eSolution.ePayroll.BO.TransferItem item) {
            return base.Channel.GenerateEmpProsData(ServerName, DbName, UserID, Pw, bWithTrans, bIsEncryptData, item);
        }
        
        public System.Threading.Tasks.Task<bool> GenerateEmpProsDataAsync(string ServerName, string DbName, string UserID, string Pw, bool bWithTrans, bool bIsEncryptData, Lorrerex.eSolution.ePayroll.BO.TransferItem item) {
            return base.Channel.GenerateEmpProsDataAsync(ServerName, DbName, UserID, Pw, bWithTrans, bIsEncryptData, item);
        }
        
        public void CheckAndDeleteExistingEmpShareOption(Lorrerex.eSolution.ePayroll.BO.ShareOptions obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            base.Channel.CheckAndDeleteExistingEmpShareOption(obj, accessTokenDB);
        }
        
        public System.Threading.Tasks.Task CheckAndDeleteExistingEmpShareOptionAsync(Lorrerex.eSolution.ePayroll.BO.ShareOptions obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.CheckAndDeleteExistingEmpShareOptionAsync(obj, accessTokenDB);
        }
        
        public string ProcessDarWinImportFromAPIStandardDataSet(System.Data.DataSet ds, string TemplateName, Lorrerex.eSolution.ePayroll.BO.AccessToken access) {
            return base.Channel.ProcessDarWinImportFromAPIStandardDataSet(ds, TemplateName, access);
        }
        
        public System.Threading.Tasks.Task<string> ProcessDarWinImportFromAPIStandardDataSetAsync(System.Data.DataSet ds, string TemplateName, Lorrerex.eSolution.ePayroll.BO.AccessToken access) {
            return base.Channel.ProcessDarWinImportFromAPIStandardDataSetAsync(ds, TemplateName, access);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ConvertFileToDatasetResponse IExportImportBAL.ConvertFileToDataset(ConvertFileToDatasetRequest request) {
            return base.Channel.ConvertFileToDataset(request);
        }
        
        public System.Data.DataSet ConvertFileToDataset(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, ref System.Collections.Generic.List<string> exporttablename, ref Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            ConvertFileToDatasetRequest inValue = new ConvertFileToDatasetRequest();
            inValue.pheader = pheader;
            inValue.exporttablename = exporttablename;
            inValue.obj = obj;
            inValue.accesstoken = accesstoken;
            ConvertFileToDatasetResponse retVal = ((IExportImportBAL)(this)).ConvertFileToDataset(inValue);
            exporttablename = retVal.exporttablename;
            obj = retVal.obj;
            return retVal.ConvertFileToDatasetResult;
        }
        
        public System.Threading.Tasks.Task<ConvertFileToDatasetResponse> ConvertFileToDatasetAsync(ConvertFileToDatasetRequest request) {
            return base.Channel.ConvertFileToDatasetAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValidateAndDeleteRecordResponse IExportImportBAL.ValidateAndDeleteRecord(ValidateAndDeleteRecordRequest request) {
            return base.Channel.ValidateAndDeleteRecord(request);
        }
        
        public void ValidateAndDeleteRecord(System.Data.DataTable dt, string tableName, int projectStartYear, ref System.Text.StringBuilder successMsgBuilder, ref System.Text.StringBuilder errorMsgBuilder, Lorrerex.eSolution.ePayroll.BO.PHeader pHeader, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            ValidateAndDeleteRecordRequest inValue = new ValidateAndDeleteRecordRequest();
            inValue.dt = dt;
            inValue.tableName = tableName;
            inValue.projectStartYear = projectStartYear;
            inValue.successMsgBuilder = successMsgBuilder;
            inValue.errorMsgBuilder = errorMsgBuilder;
            inValue.pHeader = pHeader;
            inValue.accesstoken = accesstoken;
            ValidateAndDeleteRecordResponse retVal = ((IExportImportBAL)(this)).ValidateAndDeleteRecord(inValue);
            successMsgBuilder = retVal.successMsgBuilder;
            errorMsgBuilder = retVal.errorMsgBuilder;
        }
        
        public System.Threading.Tasks.Task<ValidateAndDeleteRecordResponse> ValidateAndDeleteRecordAsync(ValidateAndDeleteRecordRequest request) {
            return base.Channel.ValidateAndDeleteRecordAsync(request);
        }
        
        public bool ImportShareOption(Lorrerex.eSolution.ePayroll.BO.ShareOptions obj, bool isA8bNoPaging, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.ImportShareOption(obj, isA8bNoPaging, accesstoken);
        }
        
        public System.Threading.Tasks.Task<bool> ImportShareOptionAsync(Lorrerex.eSolution.ePayroll.BO.ShareOptions obj, bool isA8bNoPaging, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.ImportShareOptionAsync(obj, isA8bNoPaging, accesstoken);
        }
    }
}
