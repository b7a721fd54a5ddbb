/*
 * Serves as the main general-ledger contract, covering GL parameters and codes, a full-time GL
 * process that returns a DataSet for a period and cycle, GL line upkeep, GLMini records, output
 * mappings, header insertion, error and posting-status logs, and GL_GENERATE, which returns text
 * in a StringBuilder. Most calls carry an AccessToken, while TransformData and GetResultDataTable
 * take none. Overloaded method names are split apart with OperationContract Name, since WCF needs
 * every operation name in one contract to be unique.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface IGLBAL
    {
        [OperationContract] 
        string GetCODE(AccessToken accesstoken);
        [OperationContract]
        string GLPara_GetParameter(GL GLObj, AccessToken accesstoken);
        [OperationContract]
        void GLPara_UpdateParameter(GL glObj, AccessToken accesstoken);
        [OperationContract]
        DataSet Fulltime_GLProcess(GL GLObj, ReportUtility reportUtil, Period period, Cycle cycle, Query query, AccessToken accesstoken);
        /// <summary>
        /// Works only on the DataSet it is given plus a target database name and code, with no
        /// token passed.
        /// </summary>
        [OperationContract] 
        DataTable TransformData(DataSet dsSource, string targetDbName, string code);
        [OperationContract]
        DataSet Load_GL_CODE(ReportUtility reportUtil, AccessToken accesstoken);

        [OperationContract]
        DataSet Load_GL_CODE_ByID(ReportUtility reportUtil, AccessToken accesstoken);
        [OperationContract]    
        DataSet Load_GL_CODE_Report(ReportUtility reportUtil, AccessToken accesstoken);
        [OperationContract]
        string Check_GL_CODE(GL GLObj, AccessToken accesstoken);
        [OperationContract]
        string Check_GL_CODE_Relation(ReportUtility reportUtil, AccessToken accesstoken);
        /// <summary>
        /// SAVE_GL_CODE and UPDATE_GL_CODE take the User making the change, while DELETE_GL_CODE
        /// takes only report settings.
        /// </summary>
        [OperationContract]
        bool SAVE_GL_CODE(User userObj, GL GLObj, AccessToken accesstoken);
        [OperationContract]
        bool UPDATE_GL_CODE(User userObj, GL GLObj, ReportUtility reportUtil, AccessToken accesstoken);
        [OperationContract]
        bool DELETE_GL_CODE(ReportUtility reportUtil, AccessToken accesstoken);
        [OperationContract]
        DataSet GLPostingDate(PayGroup paygroup, AccessToken accesstoken);
        [OperationContract]
        void GLErrorLog_Insert(GL glObj, AccessToken accesstoken);
        [OperationContract]
        DataSet GLErrorLog_GetAll(AccessToken accesstoken);
        [OperationContract]
        DataSet LoadGLCode(GL glObj, AccessToken accessToken);
        [OperationContract]
        DataSet GetGLLINE(AccessToken accesstoken);
        [OperationContract]
        string GetGLLINEDescByID(string ID, AccessToken accesstoken);
        /// <summary>
        /// GLLineInsert takes only a description and returns an int, GLLineUpdate takes ID and
        /// description and returns a bool, and GLLineDelete takes an ID and returns an int.
        /// </summary>
        [OperationContract]
        int GLLineInsert(string DESC, AccessToken accesstoken);
        [OperationContract]
        bool GLLineUpdate(string ID, string DESC, AccessToken accesstoken);
        [OperationContract]
        int GLLineDelete(string ID, AccessToken accesstoken);
        [OperationContract]
        void GLLineGenerate(Period period, AccessToken accesstoken);

        /// <summary>
        /// These four keep the plain names Load, Delete, Insert and Update, which is why the
        /// GLOutputMapping overloads below carry their own Name values. The null default for GLMini
        /// only applies to callers compiling against this interface.
        /// </summary>
        [OperationContract]
        DataSet Load(AccessToken accesstoken, GLMini glMini = null);
        [OperationContract]
        int Delete(AccessToken accessToken, GLMini glMini = null);
        /// <summary>
        /// statusMsg is ref, so the service's message text comes back with the int result.
        /// </summary>
        [OperationContract]
        int Insert(AccessToken accessToken, GLMini glMini, ref string statusMsg);
        [OperationContract]
        int Update(AccessToken accessToken, GLMini glMini, ref string statusMsg);
        /// <summary>
        /// Takes a list of GLMini rows and a transactionType, returning a bool with any message in
        /// statusMsg; Save takes the same list shape.
        /// </summary>
        [OperationContract]
        bool Validate(AccessToken accessToken, List<GLMini> glMinis, ref string statusMsg, string transactionType);
        [OperationContract]
        int Save(AccessToken accessToken, List<GLMini> glMinis, ref string statusMsg);

        [OperationContract]
        DataSet GetAllGLCode(AccessToken accesstoken);
        [OperationContract]
        DataSet GetAllAllowCodesAndDesc(AccessToken accessToken);
        
        [OperationContract]
        bool Insert_GLHeaderNew(GLHeaderNew glHeader, AccessToken accessToken);
        [OperationContract]
        bool IsValidResult(AccessToken accessToken);
        
        #region GL Output Mapping

        /// <summary>
        /// Without this Name, the operation would clash with Load(AccessToken, GLMini) above in the
        /// service description; the other three mapping operations are renamed the same way.
        /// </summary>
        [OperationContract(Name = "LoadGLOutputMapping")]
        DataSet Load(GLOutputMapping glOutputMapping, AccessToken accesstoken);

        [OperationContract(Name = "UpdateGLOutputMapping")]
        bool Update(GLOutputMapping glOutputMapping, AccessToken accesstoken);

        [OperationContract(Name = "InsertGLOutputMapping")]
        bool Insert(GLOutputMapping glOutputMapping, AccessToken accesstoken);

        [OperationContract(Name = "DeleteGLOutputMapping")]
        bool Delete(GLOutputMapping glOutputMapping, AccessToken accessToken);
        
        #endregion

        #region GL Data Transfer to NetSuite
        [OperationContract]
        DataTable GetResultDataTable(GL glObj);
        /// <summary>
        /// A NetSuiteAPIStatus record is written by the insert and changed by the update, and
        /// GetNetSuiteAPIStatus reads a status back as a string by document number and subsidiary.
        /// </summary>
        [OperationContract]
        void NetSuiteAPIStatus_Insert(NetSuiteAPIStatus netSuiteAPIStatus, AccessToken accesstoken);
        [OperationContract]
        void NetSuiteAPIStatus_Update(NetSuiteAPIStatus netSuiteAPIStatus, AccessToken accesstoken);
        [OperationContract]
        string GetNetSuiteAPIStatus(string DocNo, string Subsidiary, AccessToken accesstoken);
        #endregion


        /// <summary>
        /// Takes loosely typed input, a name-to-value dictionary and an object array, plus an
        /// AccessTokenDB instead of an AccessToken, and returns the built text as a StringBuilder.
        /// </summary>
        [OperationContract]
        StringBuilder GL_GENERATE(Dictionary<string, object> param, object[] objList, AccessTokenDB accessTokenDB);
    }
}
