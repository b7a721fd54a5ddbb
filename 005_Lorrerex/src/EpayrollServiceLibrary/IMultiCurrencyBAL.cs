/*
 * Declares the WCF contract for multi-currency settlements, TT payment reports, payslips and a
 * pivot view, where every operation takes an AccessTokenDB first and a string-keyed parameter
 * Dictionary second.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using System.ServiceModel;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface IMultiCurrencyBAL
    {
        [OperationContract]
        void Settlement_Save(AccessTokenDB accessTokenDB, Dictionary<string, object> param);

        /// <summary>
        /// The settlement lookup by company code comes in three forms: a string, a DataTable, and a
        /// separate DataTable variant for TT payment.
        /// </summary>
        [OperationContract]
        string Settlement_GetBy_CompanyCode(AccessTokenDB accessTokenDB, Dictionary<string, object> param);

        [OperationContract]
        DataTable Settlement_GetBy_CompanyCode_ByDataTable(AccessTokenDB accessTokenDB, Dictionary<string, object> param);

        [OperationContract]
        DataTable Settlement_GetBy_CompanyCode_ByDataTableForTTPayment(AccessTokenDB accessTokenDB, Dictionary<string, object> param);

        [OperationContract]
        void Settlement_Update(AccessTokenDB accessTokenDB, Dictionary<string, object> param);
        
        [OperationContract]
        void Settlement_Delete(AccessTokenDB accessTokenDB, Dictionary<string, object> param);

        [OperationContract]
        DataSet TTPaymentReport_Get(AccessTokenDB accessTokenDB, Dictionary<string, object> param);

        [OperationContract]
        DataSet PaySlip_Get(AccessTokenDB accessTokenDB, Dictionary<string, object> param);

        /// <summary>
        /// PaySlip_TPaySlip_Clear and PaySlip_TPaySlip_Save are separate calls; this contract does
        /// not tie them together or fix their order.
        /// </summary>
        [OperationContract]
        void PaySlip_TPaySlip_Clear(AccessTokenDB accessTokenDB, Dictionary<string, object> param);

        [OperationContract]
        void PaySlip_TPaySlip_Save(AccessTokenDB accessTokenDB, Dictionary<string, object> param);

        [OperationContract]
        DataSet PivotMultiCurrency_Get(AccessTokenDB accessTokenDB, Dictionary<string, object> param);
    }
}
