namespace Lorrerex.eSolution.ePayroll.SQLService {
    using System.Collections.Generic;
    using System.Data;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class SQLBALClient : System.ServiceModel.ClientBase<ISQLBAL>, ISQLBAL {
        
        public SQLBALClient() {
        }
        
        public SQLBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SQLBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SQLBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SQLBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void cleartable(string tablename, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.cleartable(tablename, accesstoken);
        }
        
        public DataSet LoadColumn(string tablename, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadColumn(tablename, accesstoken);
        }
        
        public string LoadColumnDataType(string columnname, string tablename, string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadColumnDataType(columnname, tablename, ProfileCode, accesstoken);
        }
        
        public int LoadColumnLength(string columnname, string tablename, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadColumnLength(columnname, tablename, accesstoken);
        }
        
        public DataSet LoadTable(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadTable(accesstoken);
        }
        
        public int ProcessSQLTable(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.PDetail pdetail, ref System.Data.DataSet dt, ref string exporttablename, bool export, ref int tempthid, bool isAutomate) {
            return base.Channel.ProcessSQLTable(accesstoken, pdetail, ref dt, ref exporttablename, export, ref tempthid, isAutomate);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.GTABLE> LoadGlobalTable(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken, Lorrerex.eSolution.ePayroll.BO.GTABLE obj) {
            return base.Channel.LoadGlobalTable(accesstoken, obj);
        }
        
        public string UpdateGlobalWithTableAndColumn(Lorrerex.eSolution.ePayroll.BO.GlobalChangeSchema obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.UpdateGlobalWithTableAndColumn(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.GTABLE> GetGTableByNo(string No, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.GetGTableByNo(No, accesstoken);
        }
        
        public System.Data.DataSet LoadColumnFromTemplateTable(string tablename, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadColumnFromTemplateTable(tablename, accesstoken);
        }
        
        public void ImportPayHistory(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, System.Data.DataSet ds, ref string Status, ref Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ errobj, string tablename, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, bool delete) {
            base.Channel.ImportPayHistory(pheader, ds, ref Status, ref errobj, tablename, accesstoken, delete);
        }
        
        public System.Data.DataSet GetImportHisotyrData(Lorrerex.eSolution.ePayroll.BO.HistoryImport obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetImportHisotyrData(obj, accesstoken);
        }
        
        public void CheckAllowanceFundType(string NewCode, string OldCode, int Year, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB token) {
            base.Channel.CheckAllowanceFundType(NewCode, OldCode, Year, token);
        }
        
        public int StandardHeadCount(string sqlDataBaseConfig, string ExcludeHeadCountCofnig, System.DateTime dFromDate, System.DateTime dToDate, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.StandardHeadCount(sqlDataBaseConfig, ExcludeHeadCountCofnig, dFromDate, dToDate, accesstoken);
        }
        
        public System.Data.DataSet StandardHeadCountSetup(string sqlDataBaseConfig, string ExcludeHeadCountCofnig, System.DateTime dFromDate, System.DateTime dToDate, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.StandardHeadCountSetup(sqlDataBaseConfig, ExcludeHeadCountCofnig, dFromDate, dToDate, accesstoken);
        }
        
        public System.Data.DataSet CpfMaxCalculation(System.Data.DataSet ds, ref string Message, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.CpfMaxCalculation(ds, ref Message, accesstoken);
        }
    }
}
