/*
 * Declares the WCF service contract for the Singapore pay engine. Each operation takes an access
 * token next to its query or record. Most operations take an AccessTokenDB, and
 * TransferReimbursement takes an AccessToken. The operations cover modified pay records and fund
 * contributions, exchange rates, remarks and voluntary CPF adjustment, and reports returned as
 * DataSets. They also cover MediSave batches, which are processed, loaded, updated and deleted
 * using the criteria in a MediSaveForm.
 */
namespace EpayrollServiceLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.ServiceModel;
    using Lorrerex.eSolution.ePayroll.BO;

    /// <summary>
    /// No Name or Namespace is set, so WCF takes the contract name from the interface name, and
    /// renaming the interface changes the contract that clients bind to.
    /// </summary>
    [ServiceContract]
    interface ISingaporePayEngineBAL
    {
        [OperationContract]
        EmployeeData LoadEmpInfoByEmpNo(EmployeeQueryItem objQuery, AccessTokenDB accesstoken);

        [OperationContract]
        List<ModifyRecord> LoadModifyPayRecordDataByEmpNoAndPeriodAndCycle(EmployeeQueryItem objQuery, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet LoadProcessedEmpNoAndNameByPeriodAndCycle(EmployeeQueryItem objQuery, AccessTokenDB accesstoken);

        [OperationContract]
        Boolean SaveModifyPayRecord(List<ModifyRecord> newobj, AccessTokenDB accesstoken);

        [OperationContract]
        Boolean SaveModifyPayRecordUpdateFundContribution(List<ModifyRecord> listobj, AccessTokenDB accesstoken);

        [OperationContract]
        List<ModifyRecord> LoadUpdateFundContribution(EmployeeQueryItem obj, AccessTokenDB accesstoken);

        [OperationContract]
        bool DeleteModifyPayRecordByID(ModifyRecord obj, AccessTokenDB accesstoken);

        [OperationContract]
        List<ExRateData> GetExChangeRate(ExRateData obj, AccessTokenDB accesstoken);

        [OperationContract]
        double GetExChangeRateByPeriodAndCurrCode(ExRateData obj, AccessTokenDB accesstoken);

        [OperationContract]
        Boolean UpdateConvertTriaMode(EmployeeQueryItem obj, AccessTokenDB accesstoken);

        /// <summary>
        /// A void operation that is not marked IsOneWay is still request-reply, so the caller waits
        /// until it completes and receives any fault the service raises.
        /// </summary>
        [OperationContract]
        void AuditModifyRecordProrate(ModifyRecord obj, AccessTokenDB accesstoken);

        /// <summary>
        /// The DbConnect argument is sent in the message along with the filter and token, so its
        /// type must be serializable for this operation to be called across the service boundary.
        /// </summary>
        [OperationContract]
        DataSet ProcessForReport(FilterBy filter, AccessTokenDB accesstoken, Lorrerex.DbUtil.DbConnect dbconn);

        [OperationContract]
        void SaveRemark(PayMessage obj, AccessTokenDB accesstoken);

        [OperationContract]
        PayMessage LoadRemark(PayMessage obj, AccessTokenDB accesstoken);

        /// <summary>
        /// Employee number and period are passed as plain strings, and the outcome comes back as an
        /// ERROR_OBJ rather than a Boolean.
        /// </summary>
        [OperationContract]
        ERROR_OBJ ValidateEmployeeBeforeProcess(string EmpNo, string Period, AccessTokenDB accesstoken);

        [OperationContract]
        void AdjustVolCpf(PayMessage obj, AccessTokenDB accesstoken);

        [OperationContract]
        System.Data.DataSet GetProcessEmployee(FilterBy obj, AccessTokenDB accesstoken);

        [OperationContract]
        double GetAmoutNotAffectGross(ModifyRecord obj, AccessTokenDB accesstoken);

        /// <summary>
        /// The filters arrive as separate parameters rather than as a query object, and the result
        /// is returned as a DataSet in the same round trip.
        /// </summary>
        [OperationContract]
        DataSet InsertIntoTableRef(string QueryAll, string AllowanCode, DateTime FromDate, DateTime ToDate, string Period, string Cycle, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet GetLeaveEnashReport(Query query, AccessTokenDB accesstoken);

        [OperationContract]
        bool DeleteFixedPayCode(ModifyRecord obj, AccessTokenDB accesstoken);


        [OperationContract]
        void ProcessMsoMedisave(MediSaveForm obj, AccessTokenDB accesstoken);


        [OperationContract]
        DataSet LoadMedisave(MediSaveForm obj, AccessTokenDB accesstoken);


        [OperationContract]
        void UpdateMediSaveByID(List<MediSave> lsobj, MediSaveForm obj, AccessTokenDB access);


        [OperationContract]
        void DeleteMediSaveByPeriodAndQuery(MediSaveForm obj, AccessTokenDB accesstoken);

        /// <summary>
        /// This operation takes the rows to delete together with the form they belong to, the same
        /// pair that UpdateMediSaveByID takes.
        /// </summary>
        [OperationContract]
        void DeleteMediSaveByID(List<MediSave> lsobj, MediSaveForm obj, AccessTokenDB access);

        [OperationContract]
        DataSet GetMsoSummaryReport(MediSaveForm obj, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet GetReimbursementList(ReimbursementList obj, AccessTokenDB accesstoken);

        /// <summary>
        /// Unlike the operations above it that take AccessTokenDB, this one takes an AccessToken.
        /// </summary>
        [OperationContract]
        void TransferReimbursement(ReimbursementList obj, AccessToken accesstoken);
    }
}
