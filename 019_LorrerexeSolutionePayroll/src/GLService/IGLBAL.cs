namespace Lorrerex.eSolution.ePayroll.GLService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="GLService.IGLBAL")]
    public interface IGLBAL
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/GetCODE", ReplyAction="http://tempuri.org/IGLBAL/GetCODEResponse")]
        string GetCODE(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/GLPara_GetParameter", ReplyAction="http://tempuri.org/IGLBAL/GLPara_GetParameterResponse")]
        string GLPara_GetParameter(Lorrerex.eSolution.ePayroll.BO.GL GLObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/GLPara_UpdateParameter", ReplyAction="http://tempuri.org/IGLBAL/GLPara_UpdateParameterResponse")]
        void GLPara_UpdateParameter(Lorrerex.eSolution.ePayroll.BO.GL glObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/Fulltime_GLProcess", ReplyAction="http://tempuri.org/IGLBAL/Fulltime_GLProcessResponse")]
        System.Data.DataSet Fulltime_GLProcess(Lorrerex.eSolution.ePayroll.BO.GL GLObj, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.Cycle cycle, Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/TransformData", ReplyAction="http://tempuri.org/IGLBAL/TransformDataResponse")]
        System.Data.DataTable TransformData(System.Data.DataSet dsSource, string targetDbName, string code);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/Load_GL_CODE", ReplyAction="http://tempuri.org/IGLBAL/Load_GL_CODEResponse")]
        System.Data.DataSet Load_GL_CODE(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/Load_GL_CODE_ByID", ReplyAction="http://tempuri.org/IGLBAL/Load_GL_CODE_ByIDResponse")]
        System.Data.DataSet Load_GL_CODE_ByID(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/Load_GL_CODE_Report", ReplyAction="http://tempuri.org/IGLBAL/Load_GL_CODE_ReportResponse")]
        System.Data.DataSet Load_GL_CODE_Report(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/Check_GL_CODE", ReplyAction="http://tempuri.org/IGLBAL/Check_GL_CODEResponse")]
        string Check_GL_CODE(Lorrerex.eSolution.ePayroll.BO.GL GLObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/Check_GL_CODE_Relation", ReplyAction="http://tempuri.org/IGLBAL/Check_GL_CODE_RelationResponse")]
        string Check_GL_CODE_Relation(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/SAVE_GL_CODE", ReplyAction="http://tempuri.org/IGLBAL/SAVE_GL_CODEResponse")]
        bool SAVE_GL_CODE(Lorrerex.eSolution.ePayroll.BO.User userObj, Lorrerex.eSolution.ePayroll.BO.GL GLObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/UPDATE_GL_CODE", ReplyAction="http://tempuri.org/IGLBAL/UPDATE_GL_CODEResponse")]
        bool UPDATE_GL_CODE(Lorrerex.eSolution.ePayroll.BO.User userObj, Lorrerex.eSolution.ePayroll.BO.GL GLObj, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/DELETE_GL_CODE", ReplyAction="http://tempuri.org/IGLBAL/DELETE_GL_CODEResponse")]
        bool DELETE_GL_CODE(Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtil, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/GLPostingDate", ReplyAction="http://tempuri.org/IGLBAL/GLPostingDateResponse")]
        System.Data.DataSet GLPostingDate(Lorrerex.eSolution.ePayroll.BO.PayGroup paygroup, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/GLErrorLog_Insert", ReplyAction="http://tempuri.org/IGLBAL/GLErrorLog_InsertResponse")]
        void GLErrorLog_Insert(Lorrerex.eSolution.ePayroll.BO.GL glObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/GLErrorLog_GetAll", ReplyAction="http://tempuri.org/IGLBAL/GLErrorLog_GetAllResponse")]
        System.Data.DataSet GLErrorLog_GetAll(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/LoadGLCode", ReplyAction="http://tempuri.org/IGLBAL/LoadGLCodeResponse")]
        System.Data.DataSet LoadGLCode(Lorrerex.eSolution.ePayroll.BO.GL glObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/GetGLLINE", ReplyAction="http://tempuri.org/IGLBAL/GetGLLINEResponse")]
        System.Data.DataSet GetGLLINE(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/GetGLLINEDescByID", ReplyAction="http://tempuri.org/IGLBAL/GetGLLINEDescByIDResponse")]
        string GetGLLINEDescByID(string ID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/GLLineInsert", ReplyAction="http://tempuri.org/IGLBAL/GLLineInsertResponse")]
        int GLLineInsert(string DESC, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/GLLineUpdate", ReplyAction="http://tempuri.org/IGLBAL/GLLineUpdateResponse")]
        bool GLLineUpdate(string ID, string DESC, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/GLLineDelete", ReplyAction="http://tempuri.org/IGLBAL/GLLineDeleteResponse")]
        int GLLineDelete(string ID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/GLLineGenerate", ReplyAction="http://tempuri.org/IGLBAL/GLLineGenerateResponse")]
        void GLLineGenerate(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/Load", ReplyAction="http://tempuri.org/IGLBAL/LoadResponse")]
        System.Data.DataSet Load(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.GLMini glMini);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/Delete", ReplyAction="http://tempuri.org/IGLBAL/DeleteResponse")]
        int Delete(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, Lorrerex.eSolution.ePayroll.BO.GLMini glMini);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/Insert", ReplyAction="http://tempuri.org/IGLBAL/InsertResponse")]
        int Insert(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, Lorrerex.eSolution.ePayroll.BO.GLMini glMini, ref string statusMsg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/Update", ReplyAction="http://tempuri.org/IGLBAL/UpdateResponse")]
        int Update(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, Lorrerex.eSolution.ePayroll.BO.GLMini glMini, ref string statusMsg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/Validate", ReplyAction="http://tempuri.org/IGLBAL/ValidateResponse")]
        bool Validate(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, Lorrerex.eSolution.ePayroll.BO.GLMini[] glMinis, ref string statusMsg, string transactionType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/Save", ReplyAction="http://tempuri.org/IGLBAL/SaveResponse")]
        int Save(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken, Lorrerex.eSolution.ePayroll.BO.GLMini[] glMinis, ref string statusMsg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/GetAllGLCode", ReplyAction="http://tempuri.org/IGLBAL/GetAllGLCodeResponse")]
        System.Data.DataSet GetAllGLCode(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/GetAllAllowCodesAndDesc", ReplyAction="http://tempuri.org/IGLBAL/GetAllAllowCodesAndDescResponse")]
        System.Data.DataSet GetAllAllowCodesAndDesc(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/Insert_GLHeaderNew", ReplyAction="http://tempuri.org/IGLBAL/Insert_GLHeaderNewResponse")]
        bool Insert_GLHeaderNew(Lorrerex.eSolution.ePayroll.BO.GLHeaderNew glHeader, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/IsValidResult", ReplyAction="http://tempuri.org/IGLBAL/IsValidResultResponse")]
        bool IsValidResult(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/LoadGLOutputMapping", ReplyAction="http://tempuri.org/IGLBAL/LoadGLOutputMappingResponse")]
        System.Data.DataSet LoadGLOutputMapping(Lorrerex.eSolution.ePayroll.BO.GLOutputMapping glOutputMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/UpdateGLOutputMapping", ReplyAction="http://tempuri.org/IGLBAL/UpdateGLOutputMappingResponse")]
        bool UpdateGLOutputMapping(Lorrerex.eSolution.ePayroll.BO.GLOutputMapping glOutputMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/InsertGLOutputMapping", ReplyAction="http://tempuri.org/IGLBAL/InsertGLOutputMappingResponse")]
        bool InsertGLOutputMapping(Lorrerex.eSolution.ePayroll.BO.GLOutputMapping glOutputMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/DeleteGLOutputMapping", ReplyAction="http://tempuri.org/IGLBAL/DeleteGLOutputMappingResponse")]
        bool DeleteGLOutputMapping(Lorrerex.eSolution.ePayroll.BO.GLOutputMapping glOutputMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/GetResultDataTable", ReplyAction="http://tempuri.org/IGLBAL/GetResultDataTableResponse")]
        System.Data.DataTable GetResultDataTable(Lorrerex.eSolution.ePayroll.BO.GL glObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/NetSuiteAPIStatus_Insert", ReplyAction="http://tempuri.org/IGLBAL/NetSuiteAPIStatus_InsertResponse")]
        void NetSuiteAPIStatus_Insert(Lorrerex.eSolution.ePayroll.BO.NetSuiteAPIStatus netSuiteAPIStatus, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/NetSuiteAPIStatus_Update", ReplyAction="http://tempuri.org/IGLBAL/NetSuiteAPIStatus_UpdateResponse")]
        void NetSuiteAPIStatus_Update(Lorrerex.eSolution.ePayroll.BO.NetSuiteAPIStatus netSuiteAPIStatus, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/GetNetSuiteAPIStatus", ReplyAction="http://tempuri.org/IGLBAL/GetNetSuiteAPIStatusResponse")]
        string GetNetSuiteAPIStatus(string DocNo, string Subsidiary, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IGLBAL/GL_GENERATE", ReplyAction="http://tempuri.org/IGLBAL/GL_GENERATEResponse")]
        System.Text.StringBuilder GL_GENERATE(System.Collections.Generic.Dictionary<string, object> param, object[] objList, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
    }
}
