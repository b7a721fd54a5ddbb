/*
 * Declares the WCF contract for income-tax report preparation and benefit-in-kind maintenance, and
 * most of its operations take a string-keyed Dictionary of parameters plus an AccessTokenDB. Reads
 * come back either as DataSets for reports or as strings. EABenefit has insert, update, delete and
 * get operations, while EABenefitDetail has insert, delete and get but no update. The imports take
 * a whole DataTable with an EmployeeSearchParam, and SLIPJWP records are saved as a list but
 * fetched and deleted through parameters.
 */
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{    
    [ServiceContract]
    internal interface IIncomeTaxReportBAL
    {
        [OperationContract]
        System.Data.DataSet PrepareReport(Dictionary<string,object> param, AccessTokenDB accessTokenDB);

        /// <summary>
        /// ToJson takes only a DataTable and no token, unlike every other operation in this
        /// contract.
        /// </summary>
        [OperationContract]
        string ToJson(System.Data.DataTable dt);

        [OperationContract]
        string EABenefit_GetByEmpNo(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        string GetAllowanceForBenefitInKind(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void EABenefit_Insert(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void EABenefit_Update(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void EABenefit_Delete(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void EABenefitDetail_Insert(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void EABenefitDetail_Delete(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        string EABenefitDetail_Get(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        /// <summary>
        /// GetForBenefitInKindChecking and PrepareReportForEForm take an extra List&lt;string&gt;
        /// next to the parameter Dictionary; PrepareReportForEForm alone returns EFormReturnTypes
        /// instead of a DataSet.
        /// </summary>
        [OperationContract]
        DataSet GetForBenefitInKindChecking(Dictionary<string, object> param, List<string> lst, AccessTokenDB accessTokenDB);

        [OperationContract]
        void ImportBenefitInKind(DataTable dt, AccessTokenDB accessTokenDB,EmployeeSearchParam obj);

        [OperationContract]
        void ImportBenefitInKindDetail(DataTable dt, AccessTokenDB accessTokenDB, EmployeeSearchParam obj);

        [OperationContract]
        string GetAllowanceCodeByCodeAndYear(string Code, string Year, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet PrepareReportForSlipJawapanPCB(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        string GetSLIPJWP(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        void SaveSLIPJWP(List<SLIPJWP> lstSLIPJWP, AccessTokenDB accessTokenDB);

        [OperationContract]
        void DeleteSLIPJWP(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        EFormReturnTypes PrepareReportForEForm(Dictionary<string, object> param, List<string> lst, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataSet PrepareReportForSectionGAppendix(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
    }
}
