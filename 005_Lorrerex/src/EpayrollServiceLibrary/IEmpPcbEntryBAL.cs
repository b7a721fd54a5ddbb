/*
 * Declares an internal WCF service contract for employee tax work: reading and saving
 * tax-calculation rows, employee tax references, PCB refund references and TP2 entries, plus
 * calculation helpers that return accumulated amounts, reliefs, exemption limits, tax categories
 * and rounded values. The operations come in two shapes. Record maintenance calls take an
 * AccessTokenDB and a string-keyed parameter dictionary. Helper calls take only the dictionary,
 * sometimes with a code or a value, and return decimals, tables or ref results.
 */
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.BAL;
using ObjectLayer;

namespace EpayrollServiceLibrary
{
    /// <summary>
    /// ServiceContract makes this interface a WCF contract, and every member below carries
    /// OperationContract, so each one is exposed to clients; a member added without that attribute
    /// would not be callable remotely.
    /// </summary>
    [ServiceContract]
    interface IEmpPcbEntryBAL
    {
        /// <summary>
        /// The maintenance operations from here through PcbRef_Tbl_My_Get_By_RefundCode take the
        /// caller's AccessTokenDB first and every other input in param; the keys each call needs
        /// are not fixed by this contract.
        /// </summary>
        [OperationContract]
        string TaxCalF_Get(AccessTokenDB accessTokenDB, Dictionary<string, object> param);
        [OperationContract]
        DataTable TaxCalF_GetDt(AccessTokenDB accessTokenDB, Dictionary<string, object> param);
        [OperationContract]
        void TaxCalF_Save(AccessTokenDB accessTokenDB, Dictionary<string, object> param);
        [OperationContract]
        int TaxCalF_Delete_ZeroPeriod(AccessTokenDB accessTokenDB, Dictionary<string, object> param);
        [OperationContract]
        string Emp_TaxRef_My_Get(AccessTokenDB accessTokenDB, Dictionary<string, object> param);
        [OperationContract]
        void Emp_TaxRef_My_Save(AccessTokenDB accessTokenDB, Dictionary<string, object> param);
        [OperationContract]
        void Emp_TaxRef_My_Update(AccessTokenDB accessTokenDB, Dictionary<string, object> param);
        [OperationContract]
        void Emp_TaxRef_My_Delete(AccessTokenDB accessTokenDB, Dictionary<string, object> param);
        [OperationContract]
        string PcbRef_Tbl_My_Get(AccessTokenDB accessTokenDB, Dictionary<string, object> param);
        [OperationContract]
        string PcbRef_Tbl_My_Get_By_RefundCode(AccessTokenDB accessTokenDB, Dictionary<string, object> param);

        /// <summary>
        /// From here on, operations take no AccessTokenDB, so any context they need, such as
        /// employee or period, has to travel inside param.
        /// </summary>
        [OperationContract]
        decimal GetCurMthTP1Relief(Dictionary<string, object> param);
        [OperationContract]
        decimal GetCurMthTP1ReliefAnnuity(Dictionary<string, object> param);
        [OperationContract]
        decimal GetAccumulatedRelief(Dictionary<string, object> param);
        [OperationContract]
        decimal GetAccumulatedTaxWage(Dictionary<string, object> param);
        [OperationContract]
        decimal GetAccumulatedELPDeduction(Dictionary<string, object> param);
        /// <summary>
        /// Returns its results through the eight ref arguments rather than a return value; under
        /// WCF, ref parameters are sent in the request and sent back in the reply, so the caller
        /// sees the service's values after the call. LoginYear and DefaultYear are input only.
        /// </summary>
        [OperationContract]
        void GetEmpTaxCategory(Dictionary<string, object> param,
            ref string TaxCategory, ref string TaxCategoryGroup,
            ref int DEPENDENT_CHILD, ref bool KnowledgeWorker, ref bool ReturningExpert, int LoginYear, int DefaultYear, ref string DisabledIndividual, ref string DisabledSpouse, ref string MaritalStatus);
        [OperationContract]
        decimal GetCurMthTaxRefundDeductionNonGroup(Dictionary<string, object> param);
        [OperationContract]
        decimal GetCurMthTaxRefundDeductionGrouped(Dictionary<string, object> param);
        /// <summary>
        /// REFUND_CODE is a separate argument here and in GetTaxRefundAccumAmt, not an entry in
        /// param.
        /// </summary>
        [OperationContract]
        decimal GetPCBRefundMaxRefund(Dictionary<string, object> param, string REFUND_CODE);
        [OperationContract]
        decimal GetTaxRefundAccumAmt(Dictionary<string, object> param, string REFUND_CODE);
        /// <summary>
        /// paramPCB_F is passed by ref; over a WCF channel the caller receives the dictionary the
        /// service sends back, not the instance it passed in.
        /// </summary>
        [OperationContract]
        void GetPCB_F(Dictionary<string, object> param, ref Dictionary<string, object> paramPCB_F);
        /// <summary>
        /// These two rounding operations take no token or dictionary, so their result depends only
        /// on the value given.
        /// </summary>
        [OperationContract]
        decimal RTFCentNoRounding(decimal value);
        [OperationContract]
        decimal RTFHighest5Cent(decimal value);

        [OperationContract]
        decimal GetTaxRefundCurrentDeductionAmtByCode(Dictionary<string, object> param);
        [OperationContract]
        decimal GetAccumulatedZakat(Dictionary<string, object> param);
        [OperationContract]
        DataTable GetPrevEmploymentPayData(Dictionary<string, object> param);

        [OperationContract]
        decimal GetAccumulatedNETTPCB(Dictionary<string, object> param);

        [OperationContract]
        decimal  GetCurMthTaxRebetManualZakat(Dictionary<string, object> param);

        [OperationContract]
        decimal GetTaxExempt(Dictionary<string, object> param);
        [OperationContract]
        string GetDescription(Dictionary<string, object> param);
        [OperationContract]
        DataTable GetTaxExemption(Dictionary<string, object> param);

        /// <summary>
        /// TaxExemptCode is passed outside the dictionary, in the same way REFUND_CODE is for the
        /// refund limit and accumulation calls.
        /// </summary>
        [OperationContract]
        decimal GetTaxExemptMaxLimit(Dictionary<string, object> param, string TaxExemptCode);
        [OperationContract]
        decimal GetTaxExemptAccumAmt(Dictionary<string, object> param, string TaxExemptCode);

        /// <summary>
        /// Unlike the void Emp_TaxRef_My save, update and delete calls, every TP2 operation returns
        /// a string, so each outcome reaches the client through that return value.
        /// </summary>
        [OperationContract]
        string EmpTp2_Get_By_EmpNo(AccessTokenDB accessTokenDB, Dictionary<string, object> param);
        [OperationContract]
        string EmpTp2_Save(AccessTokenDB accessTokenDB, Dictionary<string, object> param);
        [OperationContract]
        string EmpTp2_Update(AccessTokenDB accessTokenDB, Dictionary<string, object> param);
        [OperationContract]
        string EmpTp2_Delete(AccessTokenDB accessTokenDB, Dictionary<string, object> param);
        [OperationContract]
        string EmpTp2_DeleteByBatch(AccessTokenDB accessTokenDB, Dictionary<string, object> param);

        [OperationContract]
        string EmpTp2_Generate(AccessTokenDB accessTokenDB, Dictionary<string, object> param);

        /// <summary>
        /// The DataTable is serialized as a message argument, so its schema and rows are sent to
        /// the service and only a string comes back.
        /// </summary>
        [OperationContract]
        string ToJson(DataTable dt);

        /// <summary>
        /// AccessTokenDB is the last argument here, while the other token-taking operations put it
        /// first; callers must follow this order.
        /// </summary>
        [OperationContract]
        System.Data.DataSet GetEmployeeFromPhtrx(string ProcessPeriod, string query, AccessTokenDB accessTokenDB);
    }
}
