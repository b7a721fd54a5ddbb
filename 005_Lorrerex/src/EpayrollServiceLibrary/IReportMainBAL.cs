/*
 * Declares a WCF service contract over ReportMain and ReportCodeM objects: loading report lists,
 * query-builder columns and headings, returning strings and DataSets, and inserting or deleting
 * reports and titles. The operations before the report writer comment take an AccessToken. Those
 * after it take an AccessTokenDB, except HasRecord, which again takes an AccessToken. A few also
 * take a ReportUtility object alongside the token.
 */
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IReportMainBAL
    {
        [OperationContract]
        string GetBQueryString(ReportMain ReportObj, Period PeriodObj, AccessToken accesstoken);
        [OperationContract]
        DataSet GetQueryExpertReportCodeM(string iExpertId, AccessToken accesstoken);
        [OperationContract]
        DataSet LoadIDandNameandDescriptionbyUserID(AccessToken accesstoken);
        [OperationContract]
        DataSet LoadbyUserIDandSearch(Search search, AccessToken accesstoken);
        [OperationContract]
        DataSet LoadIDandNamebyTypeandSelectionOrUser(ReportMain reportmain, AccessToken accesstoken);
        [OperationContract]
        DataSet LoadIDandNamebyListTypeandSelectionOrUser(System.Collections.Generic.List<ReportMain> reportmains, AccessToken accesstoken);
        [OperationContract]
        void Insert(ReportMain ReportObj, AccessToken accesstoken);
        [OperationContract]
        void Delete(ReportMain ReportObj, AccessToken accesstoken);
        [OperationContract]
        System.Collections.Generic.List<ReportCodeM> LoadColumnGridView(ReportCodeM obj, AccessToken accesstoken);
        [OperationContract]
        System.Collections.Generic.List<ReportCodeM> LoadQueryListByTypeAndUser(ReportCodeM obj, AccessToken accesstoken);
        [OperationContract]
        System.Collections.Generic.List<ReportCodeM> LoadQuerBuilderByReportID(ReportCodeM obj, AccessToken accesstoken);
        [OperationContract]
        System.Data.DataSet LoadQueryResult(ReportCodeM obj, AccessToken accesstoken);
        [OperationContract]
        string QueryString(ReportCodeM obj, AccessToken accesstoken);
        /// <summary>
        /// The header rows, token and ReportUtility all travel in one request, so the whole list is
        /// bounded by the binding's maximum message size.
        /// </summary>
        [OperationContract]
        void InsertHeaderReport(System.Collections.Generic.List<ReportCodeM> listobj, AccessToken accesstoken, ReportUtility reportUtilObj);
        [OperationContract]
        DataSet LoadHeadingData(AccessToken accesstoken, ReportUtility reportUtil);
        [OperationContract]
        System.Collections.Generic.List<ReportCodeM> LoadHeading(AccessToken accesstoken, ReportUtility reportUtil);
        [OperationContract]
        void DeleteTitle(ReportCodeM obj, AccessToken accesstoken, ReportUtility reportUtilObj);

        //These for report writer
        [OperationContract]
        System.Collections.Generic.List<QueryList> GetQueryListByUserID(AccessTokenDB accesstoken);
        /// <summary>
        /// Takes the same ReportCodeM as QueryString and differs only in its token type; WCF needs
        /// each operation name in a contract to be unique, so the two variants need distinct method
        /// names rather than overloads.
        /// </summary>
        [OperationContract]
        string QueryStringDB(ReportCodeM obj, AccessTokenDB accesstoken);
        [OperationContract]
        DataSet GetReportWriterList(ReportCodeM obj, AccessTokenDB accesstoken);
        [OperationContract]
        DataSet GetReportDetailsByID(ReportMain obj, AccessTokenDB accesstoken);
        [OperationContract]
        void UpateByID(ReportDetail obj, AccessTokenDB accesstoken);
        /// <summary>
        /// All nine report values cross as plain strings, including newIsShared, newPFrom, newPTo
        /// and cycles, so any conversion to other types happens in the implementation and callers
        /// must send text in the form it expects.
        /// </summary>
        [OperationContract]
        bool SaveAsNewRpt(string oldReportId, string neweportName, string newReportDesc, string newReportType, string newIsShared, string newPFrom, string newPTo, string cycles, string sUserId, AccessTokenDB accesstoken);
        /// <summary>
        /// Dictionary keys are unique, so each key can carry at most one value in a single call.
        /// </summary>
        [OperationContract]
        void UpdateFieldIDByAutoID(System.Collections.Generic.Dictionary<int, int> sortorder, AccessTokenDB accesstoken);
        [OperationContract]
        void UpdateReportWriterPreviewFilter(ReportMain obj, AccessTokenDB accesstoken);
        [OperationContract]
        bool HasRecord(string ReportName, AccessToken accesstoken);
    }
}
