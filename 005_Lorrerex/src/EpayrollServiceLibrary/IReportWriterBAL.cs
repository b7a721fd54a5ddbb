/*
 * Declares a WCF service contract for reading and saving ReportMain and ReportDetail data as
 * DataSets. Two operations use ref parameters, whose values WCF sends back in the reply, so
 * changes made by the service reach the caller.
 */
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IReportWriterBAL
    {
        [OperationContract]
        bool CheckReportMainTable(ReportMain ReportObj, AccessToken accesstoken);
        [OperationContract]
        void ReportMain_Insert(ref ReportMain ReportObj, AccessToken accesstoken);
        [OperationContract]
        DataSet GetReportMain(ReportMain ReportObj, AccessToken accesstoken);
        [OperationContract]
        DataSet GetReportMainByReportID(ReportMain ReportObj, AccessToken accesstoken);
        [OperationContract]
        DataSet GetReportDtl(ReportDetail ReportObj, AccessToken accesstoken);
        /// <summary>
        /// A DataTable passed through WCF needs a non-empty TableName to serialize; otherwise the
        /// call fails before it reaches the service.
        /// </summary>
        [OperationContract]
        DataSet SortBy(DataTable dt, AccessToken accesstoken);
        /// <summary>
        /// The only operation in this contract that takes no token.
        /// </summary>
        [OperationContract]
        string GetFullTableName(string Value);
        [OperationContract]
        DataSet gv1DataBind(ReportCodeMaster ReportCode_M, AccessToken accesstoken);
        /// <summary>
        /// Returns a DataSet and also sends ds back through ref, so the caller gets two DataSets
        /// from one call.
        /// </summary>
        [OperationContract]
        DataSet Save(ReportMain ReportObj, ref DataSet ds, string[] sortedIDs, AccessToken accesstoken);
        [OperationContract]
        DataSet OpenTempTransTable(Period period, ReportWriter ReportWriterObj, Query query, AccessToken accesstoken);
    }
}
