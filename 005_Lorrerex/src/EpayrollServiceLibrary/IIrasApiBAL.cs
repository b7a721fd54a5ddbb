/*
 * Declares the WCF contract for preparing and sending batches through the IRAS API, then querying
 * or cancelling what was submitted. SplitTable breaks an employee DataTable into batches. The
 * Insert operations store IrasApi headers with IrasApiDetail rows, and one of them also stores a
 * summary DataTable. The SendTo operations return their results as lists of string lists.
 * Data-access operations take an AccessToken, while the JSON and splitting helpers take only a
 * DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    using System.ServiceModel;

    [ServiceContract]
    internal interface IIrasApiBAL
    {
        [OperationContract]
        string DataTableToJsonWithJavaScriptSerializer(DataTable dt);

        [OperationContract]
        string DataTableToJsonWithStringBuilder(DataTable dt);

        [OperationContract]
        List<DataTable> SplitTable(DataTable dtEmployee, int batchSize);

        [OperationContract]
        void InsertBatchData(List<IrasApi> lobj, List<IrasApiDetail> lempObj, AccessToken token);

        [OperationContract]
        DataSet LoadIrasApiHeaderByUserIDAndStatusAndCompanyCode(IrasApi obj, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadIrasApiHeaderByStatusAndCompanyCode(IrasApi obj, AccessToken accesstoken);

        /// <summary>
        /// SendToIras, SendToIrasApex and SendToIr21 all return List&lt;List&lt;String&gt;&gt;, a
        /// nested list whose layout is left to the implementation.
        /// </summary>
        [OperationContract]
        List<List<String>> SendToIras(IrasApi obj, AccessToken accesstoken);
        [OperationContract]
        List<List<String>> SendToIrasApex(IrasApi obj, AccessToken accesstoken);

        [OperationContract]
        void DeleteBatchBeforeInsert(IrasApi obj, AccessToken accesstoken);

        [OperationContract]
        DataSet GetEmployeeDetailByDocumentID(IrasApi obj, AccessToken accesstoken);
        [OperationContract]
        DataSet GetEmployeeDetailPivot(IrasApi obj, AccessToken accesstoken);

        [OperationContract]
        void InsertBatchDataAndSummary(List<IrasApi> lobj, List<IrasApiDetail> lempObj, DataTable dtSummary, AccessToken token);

        [OperationContract]
        DataSet GetSummaryByUserIDAndYear(IrasApi obj, AccessToken accesstoken);

        [OperationContract]
        DataSet GetDocumentData(string RecordID, AccessToken accesstoken);

        [OperationContract]
        DataSet GetUserIDByYear(string Year, AccessToken accesstoken);

        [OperationContract]
        List<List<String>> SendToIr21(IrasApi obj, AccessToken accesstoken);

        [OperationContract]
        DataSet GetSubmittedData(IrasApi obj, AccessToken accesstoken);

        [OperationContract]
        DataSet GetSubmittedDataDetails(IrasApi obj, AccessToken accesstoken);

        [OperationContract]
        DataSet GetSubmittedDataDetailsByPage(IrasApi obj, AccessToken accesstoken);

        /// <summary>
        /// CancelSubmittedData takes the rows to cancel as (int, string) tuples alongside the
        /// IrasApi selection.
        /// </summary>
        [OperationContract]
        void CancelSubmittedData(List<Tuple<int,string>> tuples, IrasApi obj, AccessToken accesstoken);

        [OperationContract]
        DataSet GetSubmittedDataDetailsSearch(string EmpNo, IrasApi obj, AccessToken accesstoken);

        [OperationContract]
        DataSet GetSubmittedDataTotalSearch(string EmpNo, IrasApi obj, AccessToken accesstoken);

    }
}
