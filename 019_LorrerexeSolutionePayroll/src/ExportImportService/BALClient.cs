namespace Lorrerex.eSolution.ePayroll.ExportImportService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadExcellDataAndReturnDataSet", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class ReadExcellDataAndReturnDataSetRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public Lorrerex.eSolution.ePayroll.BO.PHeader pheader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public System.Collections.Generic.List<string> exporttablename;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ obj;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken;
        
        public ReadExcellDataAndReturnDataSetRequest() {
        }
        
        public ReadExcellDataAndReturnDataSetRequest(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, System.Collections.Generic.List<string> exporttablename, Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            this.pheader = pheader;
            this.exporttablename = exporttablename;
            this.obj = obj;
            this.accesstoken = accesstoken;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadExcellDataAndReturnDataSetResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class ReadExcellDataAndReturnDataSetResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.Data.DataSet ReadExcellDataAndReturnDataSetResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public System.Collections.Generic.List<string> exporttablename;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ obj;
        
        public ReadExcellDataAndReturnDataSetResponse() {
        }
        
        public ReadExcellDataAndReturnDataSetResponse(System.Data.DataSet ReadExcellDataAndReturnDataSetResult, System.Collections.Generic.List<string> exporttablename, Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ obj) {
            this.ReadExcellDataAndReturnDataSetResult = ReadExcellDataAndReturnDataSetResult;
            this.exporttablename = exporttablename;
            this.obj = obj;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ImportDataSetDataToTable", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class ImportDataSetDataToTableRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public Lorrerex.eSolution.ePayroll.BO.PHeader pheader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public System.Data.DataSet ds;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string Status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ errobj;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string tablename;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public bool delete;
        
        public ImportDataSetDataToTableRequest() {
        }
        
        public ImportDataSetDataToTableRequest(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, System.Data.DataSet ds, string Status, Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ errobj, string tablename, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken, bool delete) {
            this.pheader = pheader;
            this.ds = ds;
            this.Status = Status;
            this.errobj = errobj;
            this.tablename = tablename;
            this.accesstoken = accesstoken;
            this.delete = delete;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ImportDataSetDataToTableResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class ImportDataSetDataToTableResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string Status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ errobj;
        
        public ImportDataSetDataToTableResponse() {
        }
        
        public ImportDataSetDataToTableResponse(string Status, Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ errobj) {
            this.Status = Status;
            this.errobj = errobj;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ImportMultipleTable", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class ImportMultipleTableRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public Lorrerex.eSolution.ePayroll.BO.PHeader pheader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public System.Data.DataSet ds;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string Status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ errobj;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public string tablename;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=5)]
        public Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=6)]
        public bool delete;
        
        public ImportMultipleTableRequest() {
        }
        
        public ImportMultipleTableRequest(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, System.Data.DataSet ds, string Status, Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ errobj, string tablename, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken, bool delete) {
            this.pheader = pheader;
            this.ds = ds;
            this.Status = Status;
            this.errobj = errobj;
            this.tablename = tablename;
            this.accesstoken = accesstoken;
            this.delete = delete;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ImportMultipleTableResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class ImportMultipleTableResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string Status;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ errobj;
        
        public ImportMultipleTableResponse() {
        }
        
        public ImportMultipleTableResponse(string Status, Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ errobj) {
            this.Status = Status;
            this.errobj = errobj;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConvertFileToDataset", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class ConvertFileToDatasetRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public Lorrerex.eSolution.ePayroll.BO.PHeader pheader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public System.Collections.Generic.List<string> exporttablename;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ obj;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken;
        
        public ConvertFileToDatasetRequest() {
        }
        
        public ConvertFileToDatasetRequest(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, System.Collections.Generic.List<string> exporttablename, Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            this.pheader = pheader;
            this.exporttablename = exporttablename;
            this.obj = obj;
            this.accesstoken = accesstoken;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ConvertFileToDatasetResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class ConvertFileToDatasetResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public System.Data.DataSet ConvertFileToDatasetResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public System.Collections.Generic.List<string> exporttablename;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ obj;
        
        public ConvertFileToDatasetResponse() {
        }
        
        public ConvertFileToDatasetResponse(System.Data.DataSet ConvertFileToDatasetResult, System.Collections.Generic.List<string> exporttablename, Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ obj) {
            this.ConvertFileToDatasetResult = ConvertFileToDatasetResult;
            this.exporttablename = exporttablename;
            this.obj = obj;
        }
    }
}
