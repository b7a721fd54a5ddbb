namespace Lorrerex.eSolution.ePayroll.GLService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class GLBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.GLService.IGLBAL>, Lorrerex.eSolution.ePayroll.GLService.IGLBAL {
        
        public GLBALClient() {
        }
        
        public GLBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public GLBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GLBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public GLBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public string GetCODE(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetCODE(accesstoken);
        }
        
        public string GLPara_GetParameter(Lorrerex.eSolution.ePayroll.BO.GL GLObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GLPara_GetParameter(GLObj, accesstoken);
        }
        
        public void GLPara_UpdateParameter(Lorrerex.eSolution.ePayroll.BO.GL glObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.GLPara_UpdateParameter(glObj, accesstoken);
        }
        
        public System.Data.DataSet Fulltime_GLProcess(Lorrerex.eSolution.ePayroll.BO.GL GLObj, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Fulltime_GLProcess(GLObj, reportUtil, period, cycle, query, accesstoken);
        }
        
        public System.Data.DataTable TransformData(System.Data.DataSet dsSource, string targetDbName, string code) {
            return base.Channel.TransformData(dsSource, targetDbName, code);
        }
        
        public System.Data.DataSet Load_GL_CODE(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Load_GL_CODE(reportUtil, accesstoken);
        }
        
        public System.Data.DataSet Load_GL_CODE_ByID(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Load_GL_CODE_ByID(reportUtil, accesstoken);
        }
        
        public System.Data.DataSet Load_GL_CODE_Report(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Load_GL_CODE_Report(reportUtil, accesstoken);
        }
        
        public string Check_GL_CODE(Lorrerex.eSolution.ePayroll.BO.GL GLObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Check_GL_CODE(GLObj, accesstoken);
        }
        
        public string Check_GL_CODE_Relation(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Check_GL_CODE_Relation(reportUtil, accesstoken);
        }
        
        public bool SAVE_GL_CODE(Lorrerex.eSolution.ePayroll.BO.User userObj, Lorrerex.eSolution.ePayroll.BO.GL GLObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.SAVE_GL_CODE(userObj, GLObj, accesstoken);
        }
        
        public bool UPDATE_GL_CODE(Lorrerex.eSolution.ePayroll.BO.User userObj, Lorrerex.eSolution.ePayroll.BO.GL GLObj, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.UPDATE_GL_CODE(userObj, GLObj, reportUtil, accesstoken);
        }
        
        public bool DELETE_GL_CODE(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.DELETE_GL_CODE(reportUtil, accesstoken);
        }
        
        public System.Data.DataSet GLPostingDate(Lorrerex.eSolution.ePayroll.BO.PayGroup paygroup, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GLPostingDate(paygroup, accesstoken);
        }
        
        public void GLErrorLog_Insert(Lorrerex.eSolution.ePayroll.BO.GL glObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.GLErrorLog_Insert(glObj, accesstoken);
        }
        
        public System.Data.DataSet GLErrorLog_GetAll(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GLErrorLog_GetAll(accesstoken);
        }
        
        public System.Data.DataSet LoadGLCode(Lorrerex.eSolution.ePayroll.BO.GL glObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.LoadGLCode(glObj, accessToken);
        }
        
        public System.Data.DataSet GetGLLINE(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetGLLINE(accesstoken);
        }
        
        public string GetGLLINEDescByID(string ID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetGLLINEDescByID(ID, accesstoken);
        }
        
        public int GLLineInsert(string DESC, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GLLineInsert(DESC, accesstoken);
        }
        
        public bool GLLineUpdate(string ID, string DESC, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GLLineUpdate(ID, DESC, accesstoken);
        }
        
        public int GLLineDelete(string ID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GLLineDelete(ID, accesstoken);
        }
        
        public void GLLineGenerate(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.GLLineGenerate(period, accesstoken);
        }
        
        public System.Data.DataSet Load(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.GLMini glMini) {
            return base.Channel.Load(accesstoken, glMini);
        }
        
        public int Delete(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, Lorrerex.eSolution.ePayroll.BO.GLMini glMini) {
            return base.Channel.Delete(accessToken, glMini);
        }
        
        public int Insert(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, Lorrerex.eSolution.ePayroll.BO.GLMini glMini, ref string statusMsg) {
            return base.Channel.Insert(accessToken, glMini, ref statusMsg);
        }
        
        public int Update(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, Lorrerex.eSolution.ePayroll.BO.GLMini glMini, ref string statusMsg) {
            return base.Channel.Update(accessToken, glMini, ref statusMsg);
        }
        
        public bool Validate(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, Lorrerex.eSolution.ePayroll.BO.GLMini[] glMinis, ref string statusMsg, string transactionType) {
            return base.Channel.Validate(accessToken, glMinis, ref statusMsg, transactionType);
        }
        
        public int Save(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, Lorrerex.eSolution.ePayroll.BO.GLMini[] glMinis, ref string statusMsg) {
            return base.Channel.Save(accessToken, glMinis, ref statusMsg);
        }
        
        public System.Data.DataSet GetAllGLCode(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetAllGLCode(accesstoken);
        }
        
        public System.Data.DataSet GetAllAllowCodesAndDesc(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.GetAllAllowCodesAndDesc(accessToken);
        }
        
        public bool Insert_GLHeaderNew(Lorrerex.eSolution.ePayroll.BO.GLHeaderNew glHeader, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.Insert_GLHeaderNew(glHeader, accessToken);
        }
        
        public bool IsValidResult(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.IsValidResult(accessToken);
        }
        
        public System.Data.DataSet LoadGLOutputMapping(Lorrerex.eSolution.ePayroll.BO.GLOutputMapping glOutputMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadGLOutputMapping(glOutputMapping, accesstoken);
        }
        
        public bool UpdateGLOutputMapping(Lorrerex.eSolution.ePayroll.BO.GLOutputMapping glOutputMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.UpdateGLOutputMapping(glOutputMapping, accesstoken);
        }
        
        public bool InsertGLOutputMapping(Lorrerex.eSolution.ePayroll.BO.GLOutputMapping glOutputMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.InsertGLOutputMapping(glOutputMapping, accesstoken);
        }
        
        public bool DeleteGLOutputMapping(Lorrerex.eSolution.ePayroll.BO.GLOutputMapping glOutputMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.DeleteGLOutputMapping(glOutputMapping, accessToken);
        }
        
        public System.Data.DataTable GetResultDataTable(Lorrerex.eSolution.ePayroll.BO.GL glObj) {
            return base.Channel.GetResultDataTable(glObj);
        }
        
        public void NetSuiteAPIStatus_Insert(Lorrerex.eSolution.ePayroll.BO.NetSuiteAPIStatus netSuiteAPIStatus, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.NetSuiteAPIStatus_Insert(netSuiteAPIStatus, accesstoken);
        }
        
        public void NetSuiteAPIStatus_Update(Lorrerex.eSolution.ePayroll.BO.NetSuiteAPIStatus netSuiteAPIStatus, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.NetSuiteAPIStatus_Update(netSuiteAPIStatus, accesstoken);
        }
        
        public string GetNetSuiteAPIStatus(string DocNo, string Subsidiary, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetNetSuiteAPIStatus(DocNo, Subsidiary, accesstoken);
        }
        
        public System.Text.StringBuilder GL_GENERATE(System.Collections.Generic.Dictionary<string, object> param, object[] objList, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GL_GENERATE(param, objList, accessTokenDB);
        }
    }
}
