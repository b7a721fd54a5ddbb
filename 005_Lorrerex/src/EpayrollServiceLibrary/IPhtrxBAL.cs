/*
 * Declares a WCF service contract for querying payroll transactions. Each operation takes an
 * access token and returns untyped DataSet or DataTable results. The count and pivot operations
 * cover a range or list of periods. The per-employee retrievals take one employee number, period
 * and cycle, and the pay-code variants narrow further.
 */
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface IPhtrxBAL
    {
        [OperationContract] DataSet RetrieveAllowanceCount(string PERIOD1, string PERIOD2, string CYCLE, bool SHOW_ZERO_COLUMNS, AccessToken accesstoken, Query query, bool isMultiCurrency);
        [OperationContract] DataSet RetrieveAWData(string EMP_NO, string PERIOD, string CYCLE, string PAYCODE, AccessToken Accesstoken);
        [OperationContract] DataSet RetrieveDEData(string EMP_NO, string PERIOD, string CYCLE, string PAYCODE, AccessToken Accesstoken);
        /// <summary>
        /// The parameter order differs from RetrieveAllowanceCount: SHOW_ZERO_COLUMNS comes before
        /// CYCLE here.
        /// </summary>
        [OperationContract] DataSet RetrieveDeductionCount(string PERIOD1, string PERIOD2, bool SHOW_ZERO_COLUMNS, string CYCLE, AccessToken Accesstoken, Query query);
        [OperationContract] DataSet RetrieveOTData(string EMP_NO, string PERIOD, string CYCLE, string PAYCODE, AccessToken Accesstoken);
        [OperationContract] DataSet RetrieveTRXData(string EMP_NO, string PERIOD, string CYCLE, AccessToken Accesstoken);
        [OperationContract] DataSet GetPivotTableValue(Cycle Cycle, ReportUtility reportUtil, Query query, List<Period> periodlst, AccessToken Accesstoken);
        /// <summary>
        /// Parameters arrive as a name-value dictionary, with an AccessTokenDB instead of an
        /// AccessToken.
        /// </summary>
        [OperationContract] DataTable GetCpfReferenceByEmpCode(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
    }
}
