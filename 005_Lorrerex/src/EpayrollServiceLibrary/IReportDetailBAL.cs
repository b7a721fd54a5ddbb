/*
 * Declares a WCF service contract of operations over ReportDetail, ReportMain, ReportCodeM, Period
 * and Cycle objects, each sent with a caller token. Most operations take an AccessToken, but the
 * last five take an AccessTokenDB instead, so a caller needs the matching token type for each.
 * None sets IsOneWay, so every call is request-reply. The interface has no access modifier, so it
 * is internal to this assembly.
 */
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IReportDetailBAL
    {
        [OperationContract]
        bool AdjustColumnID(ReportDetail DetailObj, int iTop, int iBottom, AccessToken AccessObj);
        [OperationContract]
        bool DeleteReportCodeDetail(ReportDetail DetailObj, AccessToken AccessObj);
        [OperationContract]
        bool DeleteReportDetailByFilter(ReportMain ReportObj, string sType, AccessToken AccessObj);
        [OperationContract]
        DataSet GetBatchByPeriodAndCycle(Period PeriodObj, Cycle CycleObj, AccessToken AccessObj);
        [OperationContract]
        int GetQueryExpertDetailFieldID(ReportDetail DetailObj, AccessToken AccessObj);
        [OperationContract]
        DataSet GetQueryExpertDetailReportID(ReportMain ReportObj, AccessToken AccessObj);
        [OperationContract]
        DataSet GetQueryExpertDtl(ReportDetail DetailObj, AccessToken AccessObj);
        [OperationContract]
        DataSet GetQueryExpertDtl_ID(ReportDetail DetailObj, AccessToken AccessObj);
        [OperationContract]
        DataSet GetQueryExpertReportCodeM_ID(ReportCodeMaster CodeObj, AccessToken AccessObj);
        [OperationContract]
        DataSet GetQueryReport(ReportDetail DetailObj, Period PeriodObj, AccessToken AccessObj);
        [OperationContract]
        DataSet GetQueryReportCodeM_Sort(string SortField, string SortDirect, AccessToken AccessObj);
        [OperationContract]
        DataSet GetQueryReportCodeM(ReportCodeMaster CodeObj, bool bEmpServ, AccessToken AccessObj);
        [OperationContract]
        string GetQuerySelectionbyReportMainandPeriod(ReportMain reportmain, Period period, AccessToken accesstoken);
        [OperationContract]
        DataSet GetReportIDByBatchID(string sBatchID, Period PeriodObj, Cycle CycleObj, AccessToken AccessObj);
        [OperationContract]
        int GetNearID(ReportDetail DetailObj, string sType, AccessToken AccessObj);
        [OperationContract]
        bool ImportToRptDtlTable(ReportMain ReportObj, string sType, AccessToken AccessObj);
        [OperationContract]
        bool InsertReportDetailTable(ReportDetail DetailObj, string sFlag, AccessToken AccessObj);
        [OperationContract]
        bool ImportToReportDtlTable(ReportDetail DetailObj, string sType, AccessToken AccessObj);
        [OperationContract]
        bool InsertReportMainTable(ReportMain MainObj, AccessToken AccessObj);
        [OperationContract]
        bool OpenQueryReport(ReportDetail DetailObj, Period PeriodObj, string sDataTable, AccessToken AccessObj);
        [OperationContract]
        bool UpdateReportDetailByQueryFilter(ReportDetail DetailObj, AccessToken AccessObj);
        /// <summary>
        /// A void operation without IsOneWay still waits for the reply: the caller blocks until the
        /// service finishes, and any fault raised by the implementation comes back to the caller as
        /// an exception.
        /// </summary>
        [OperationContract]
        void Delete(ReportMain ReportObj, AccessToken accesstoken);
        /// <summary>
        /// The list is serialized as a collection in the request message; a client proxy generated
        /// from metadata may see it as an array unless the proxy is configured to use List.
        /// </summary>
        [OperationContract]
        int InsertQueryExpert(System.Collections.Generic.List<ReportCodeM> listobj, AccessToken accesstoken);
        [OperationContract]
        void DeleteQueryReport(ReportCodeM obj, AccessToken accesstoken);
        [OperationContract]
        int SaveAsQueryExpert(ReportCodeM obj, AccessToken accesstoken);
        /// <summary>
        /// Takes nothing but the token, so whatever it changes is decided wholly on the service
        /// side from the caller's token.
        /// </summary>
        [OperationContract]
        void FixedQueryExpert(AccessToken accesstoken);
        /// <summary>
        /// Unlike most operations here, the token comes first and the list second, so callers must
        /// keep this order.
        /// </summary>
        [OperationContract]
        DataSet LoadGeneralData(AccessToken accesstoken, System.Collections.Generic.List<ReportCodeM> listobj);
        [OperationContract]
        void InsertGeneralReport(System.Collections.Generic.List<ReportCodeM> listobj, AccessToken accesstoken);
        [OperationContract]
        System.Collections.Generic.List<ReportCodeM> LoadTitle(AccessToken accesstoken, System.Collections.Generic.List<ReportCodeM> listRM);
        [OperationContract]
        void DeleteGeneral(int ID, AccessToken accesstoken);
        /// <summary>
        /// First of the five operations that take AccessTokenDB, and the only one here that returns
        /// an ERROR_OBJ rather than a bool, DataSet, int or nothing.
        /// </summary>
        [OperationContract]
        ERROR_OBJ InsertNewRecordReportWriter(ReportDetail obj, AccessTokenDB accesstoken);
        [OperationContract]
        void DeleteByAutoID(ReportMain obj, AccessTokenDB AccessObj);
        /// <summary>
        /// Same parameter types as DeleteByAutoID; only the operation name tells the service which
        /// deletion to run.
        /// </summary>
        [OperationContract]
        void DeleteByReportID(ReportMain obj, AccessTokenDB AccessObj);
        [OperationContract]
        DataSet LoadSortBy(ReportMain obj, AccessTokenDB AccessObj); //for Sort By
        [OperationContract]
        DataSet LoadUserDefinedQuery(ReportMain obj, AccessTokenDB AccessObj);
    }
}
