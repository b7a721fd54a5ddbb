/*
 * Declares the WCF service contract for allowance setup: checks whether an allowance code is
 * already in use, insert, update and delete of allowances, and loads by year with search and
 * paging. Further groups cover thrift and loan setup, thirteenth-month pay, allowance mapping,
 * ordering, active flags, allocation and variable service points. Each operation carries
 * OperationContract, so clients can call it. Results come back as DataSets, typed BO objects,
 * counts, flags or strings. The interface fixes only the shape of each call; the behaviour sits in
 * the class that implements it.
 */
using System.Data;
using System.Collections.Generic;
using EpayrollServiceLibrary;
using System.ServiceModel;
using ePayroll = Lorrerex.eSolution.ePayroll;
using BO = Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    /// <summary>
    /// Declared without an access modifier, so the interface is internal to its assembly; the
    /// ServiceContract attribute still marks it for WCF.
    /// </summary>
    [ServiceContract()]
    interface IAllowanceBAL
    {
        /// <summary>
        /// Like every operation in this contract, it takes the caller's access token as its last
        /// argument; the answer is a plain true or false.
        /// </summary>
        [OperationContract()]
        bool AllowanceCodeExists(ePayroll.BO.Allowance allowance, ePayroll.BO.AccessToken accesstoken);
        [OperationContract()]
        bool AllowanceCodeExistsInEmployeeAllowance(ePayroll.BO.Allowance allowance, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        bool AllowanceCodeExistsInPHTRXTable(ePayroll.BO.Allowance allowance, ePayroll.BO.AccessToken accesstoken);

        /// <summary>
        /// Returns an int, whereas Update is declared void and gives the caller nothing back but
        /// completion or a fault.
        /// </summary>
        [OperationContract()]
        int Delete(ePayroll.BO.Allowance allowance, ePayroll.BO.AccessToken accesstoken);

        /// <summary>
        /// This lookup and the two after it take only the token and hand the value back as a
        /// string, not a number.
        /// </summary>
        [OperationContract()]
        string GetLatestColumnSequenceFromImporttrxdt(ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        string GetLatestReportIDFromReportCodeMaster(ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        string GetLatestVAIDFromFormulCode(ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        int Insert(ePayroll.BO.Allowance allowance, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        void InsertFormulaCode(ePayroll.BO.FormulaCode formulacode, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        void InsertImportTraxdt(ePayroll.BO.ImportTransaction importtanx, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        void InsertPParaPR(ePayroll.BO.Profile profile, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        void InsertReportCodeMaster(ePayroll.BO.ReportCodeMaster reportcodemaster, ePayroll.BO.AccessToken accesstoken);

        /// <summary>
        /// The allowance is passed by ref, so WCF sends its final state back in the reply and the
        /// caller's variable is replaced with the object the service filled in.
        /// </summary>
        [OperationContract()]
        void LoadbyAutoID(ref ePayroll.BO.Allowance allowance, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        DataSet LoadByYear(ePayroll.BO.Period period, ePayroll.BO.AccessToken accesstoken);

        /// <summary>
        /// Paging comes in a separate RowRange object; SearchCount below takes the same Allowance
        /// and Search but no RowRange.
        /// </summary>
        [OperationContract()]
        DataSet LoadByYearandSearchandRowRange(ePayroll.BO.Allowance allowance, ePayroll.BO.Search search, ePayroll.BO.RowRange rowrange, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        DataSet LoadCodeandDescriptionbyYear(ePayroll.BO.Period period, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        DataSet LoadUniqueAllowanceCodeByYear(ePayroll.BO.Allowance allowance, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        int SearchCount(ePayroll.BO.Allowance allowance, ePayroll.BO.Search search, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        void Update(ePayroll.BO.Allowance allowance, ePayroll.BO.AccessToken accesstoken);

        #region Appraisal
        [OperationContract()]
        DataSet LoadAllowanceDeductList(ePayroll.BO.Company company, List<ePayroll.BO.Allowance> allowances
            , ePayroll.BO.Period period, ePayroll.BO.ReportUtility reportutility, ePayroll.BO.AccessToken accesstoken);

        /// <summary>
        /// Both the returned DataSet and the ref allowance travel back to the caller in one reply.
        /// </summary>
        [OperationContract()]
        DataSet LoadAllowanceByNSPActive(ref ePayroll.BO.Allowance allowance, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        int UpdateNSP(List<ePayroll.BO.Allowance> allowlst, ePayroll.BO.Profile profile, ePayroll.BO.AccessToken accesstoken);
        #endregion
        #region ThrifAndLoanSetup

        /// <summary>
        /// The only operation here that takes AccessTokenDB instead of AccessToken, and the only
        /// one returning a typed List rather than a DataSet.
        /// </summary>
        [OperationContract()]
        List<BO.AllowanceSetup> LoadDataForAllowanceSetupGrid(BO.AllowanceSetup obj, BO.AccessTokenDB accesstoken);

        [OperationContract()]
        BO.ThrifAndLoanSetup LoadDataForThrifAndLoan(BO.ThrifAndLoanSetup obj, BO.AccessToken accesstoken);

        [OperationContract()]
        void InsertThrifAndLoan(BO.ThrifAndLoanSetup obj, BO.AccessToken accesstoken);

        [OperationContract()]
        void UpdateThrifAndLoan(BO.ThrifAndLoanSetup obj, BO.AccessToken accesstoken);
        #endregion ThrifAndLoanSetup

        #region ThirteenthMonthPay
        [OperationContract()]
        DataSet LoadUniqueAllowanceCodeByYearAndRate(ePayroll.BO.Allowance allowance, ePayroll.BO.AccessToken accesstoken);

        /// <summary>
        /// Code and year arrive as plain values rather than inside an Allowance object.
        /// </summary>
        [OperationContract()]
        decimal GetBonusAmountByAllowanceCode(string AllowCode,int Year, ePayroll.BO.AccessToken accesstoken);
        #endregion

        #region Allow Map Setup
        [OperationContract()]
        DataSet LoadByYearAndCode(ePayroll.BO.Allowance allow, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        void UpdateAllowDesc(ePayroll.BO.Allowance allowance, ePayroll.BO.AccessToken accesstoken);

        /// <summary>
        /// The whole list of mappings is sent in a single call.
        /// </summary>
        [OperationContract()]
        void SaveAllowMap(List<BO.AllowMapping> lsobj, BO.AccessToken accesstoken);

        [OperationContract()]
        void DeleteAllowMap(BO.AllowMapping obj, BO.AccessToken accesstoken);

        [OperationContract()]
        DataSet LoadAllowMap(BO.AllowMapping obj, BO.AccessToken accesstoken);

        /// <summary>
        /// Declared void, so the caller receives no data from this call, only completion or a
        /// fault.
        /// </summary>
        [OperationContract()]
        void GetEmployeeForMatrixTable(BO.AllowMapping obj, BO.AccessToken accesstoken);

        /// <summary>
        /// Year is a string here, while GetBonusAmountByAllowanceCode and
        /// GetVariableServicePointByCompanyCode take it as an int.
        /// </summary>
        [OperationContract()]
        DataSet LoadAllAllowMap(string Year, BO.AccessToken accesstoken);
        #endregion

        #region Unclaimed Thirteen Month

        [OperationContract()]
        DataSet GetIsTaxAndDescription(ePayroll.BO.Allowance obj, ePayroll.BO.AccessToken token);

        #endregion

        #region Ordering Sequence
        [OperationContract()]
        void UpdateOWS(List<ePayroll.BO.Allowance> allowlst, ePayroll.BO.AccessToken accesstoken);
        #endregion

        #region Allowance Deduction Fast Search
        [OperationContract()]
        void SaveIsActive(List<ePayroll.BO.Allowance> lst, ePayroll.BO.AccessToken accesstoken);
        [OperationContract()]
        void SaveCustomizedIndicator(List<ePayroll.BO.Allowance> lst, ePayroll.BO.AccessToken accesstoken);
        #endregion

        #region Allocation New
        [OperationContract()]
        DataSet GetAllocationByAllowanceCode(string AllownaceCode, BO.AccessToken token);
        [OperationContract()]
        DataSet GetAllocationMaster(BO.AccessToken token);
        /// <summary>
        /// Range bounds and description are passed as separate values rather than as a BO object,
        /// as are the fields of SaveAllocationAllowance.
        /// </summary>
        [OperationContract()]
        void SaveAllocationService(decimal dFrom, decimal dTo, string Description, int ID, BO.AccessToken token);
        [OperationContract()]
        void SaveAllocationAllowance(string Code, decimal Amount, int ALSID, int ID, BO.AccessToken token);
        [OperationContract()]
        void DeleteAllocationService(int ID, BO.AccessToken token);
        #endregion

        #region Variable Service Point
        [OperationContract()]
        DataSet GetVariableServicePointByCompanyCode(string CompanyCode, int Year, BO.AccessToken token);
        /// <summary>
        /// Every VariableServicePoint in the list goes to the service in one message.
        /// </summary>
        [OperationContract()]
        void SaveVariableServicePoint(List<ePayroll.BO.VariableServicePoint> listObj, BO.AccessToken token);
        #endregion
    }
}
