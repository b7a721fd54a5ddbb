namespace Lorrerex.eSolution.ePayroll.MatrixService {
    using System.Data;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class MatrixBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.MatrixService.IMatrixBAL>, Lorrerex.eSolution.ePayroll.MatrixService.IMatrixBAL {
        
        public MatrixBALClient() {
        }
        
        public MatrixBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public MatrixBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MatrixBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public MatrixBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadByGroupProfileMasterCode(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster groupprofilemaster, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadByGroupProfileMasterCode(groupprofilemaster, accesstoken);
        }
        
        public void DeletebyNameandGroupProfileMasterCode(Lorrerex.eSolution.ePayroll.BO.Matrix matrix, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeletebyNameandGroupProfileMasterCode(matrix, accesstoken);
        }
        
        public void LoadSingleByNameandGroupProfileMasterCode(ref Lorrerex.eSolution.ePayroll.BO.Matrix matrix, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadSingleByNameandGroupProfileMasterCode(ref matrix, accesstoken);
        }
        
        public System.Data.DataSet LoadGroupType(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadGroupType(accesstoken);
        }
        
        public bool NameandGroupProfileMasterCodeExists(Lorrerex.eSolution.ePayroll.BO.Matrix matrix, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.NameandGroupProfileMasterCodeExists(matrix, accesstoken);
        }
        
        public void Insert(Lorrerex.eSolution.ePayroll.BO.Matrix matrix, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Insert(matrix, accesstoken);
        }
        
        public void UpdatebyNameandGroupProfileMasterCode(Lorrerex.eSolution.ePayroll.BO.Matrix matrix, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdatebyNameandGroupProfileMasterCode(matrix, accesstoken);
        }
        
        public System.Data.DataSet LoadMatrixReport(Lorrerex.eSolution.ePayroll.BO.Matrix matrix, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Company company, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadMatrixReport(matrix, query, period, company, accesstoken);
        }
    }
}
