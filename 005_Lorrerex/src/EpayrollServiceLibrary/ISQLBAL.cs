/*
 * Declares a WCF service contract for table and column lookups, imports and calculations over
 * DataSets. Several operations return extra results through ref parameters, which WCF serializes
 * into the reply. LoadGlobalTable, UpdateGlobalWithTableAndColumn, GetGTableByNo,
 * CheckAllowanceFundType and the two head-count operations take an AccessTokenDB, while the rest
 * take an AccessToken.
 */
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface ISQLBAL
    {
        [OperationContract]
        void cleartable(string tablename, AccessToken accesstoken);
        [OperationContract]
        DataSet LoadColumn(string tablename, AccessToken accesstoken);
        [OperationContract]
        string LoadColumnDataType(string columnname, string tablename,string ProfileCode, AccessToken accesstoken);
        [OperationContract]
        int LoadColumnLength(string columnname, string tablename, AccessToken accesstoken);
        [OperationContract]
        DataSet LoadTable(AccessToken accesstoken);
        /// <summary>
        /// The default of true for isAutomate helps only callers compiling against this interface;
        /// WCF metadata does not carry C# default values, so generated clients must pass it. The
        /// dt, exporttablename and tempthid values are sent in and returned in the reply.
        /// </summary>
        [OperationContract]
        int ProcessSQLTable(AccessToken accesstoken,PDetail pdetail, ref System.Data.DataSet dt, ref string exporttablename, bool export, ref int tempthid, bool isAutomate = true);
        [OperationContract]
        List<GTABLE> LoadGlobalTable(AccessTokenDB accesstoken, GTABLE obj);
        [OperationContract]
        string UpdateGlobalWithTableAndColumn(GlobalChangeSchema obj, AccessTokenDB accesstoken);
        [OperationContract]
        List<GTABLE> GetGTableByNo(string No, AccessTokenDB accesstoken);
        [OperationContract]
        DataSet LoadColumnFromTemplateTable(string tablename, AccessToken accesstoken);
        /// <summary>
        /// Returns void and reports its outcome through the ref Status string and ERROR_OBJ, which
        /// WCF sends back in the reply.
        /// </summary>
        [OperationContract]
        void ImportPayHistory(PHeader pheader,DataSet ds,ref string Status,ref ERROR_OBJ errobj, string tablename,AccessToken accesstoken,bool delete);
        [OperationContract]
        DataSet GetImportHisotyrData(HistoryImport obj, AccessToken accesstoken);
        [OperationContract]
        void CheckAllowanceFundType(string NewCode, string OldCode, int Year,AccessTokenDB token);
        [OperationContract]
        int StandardHeadCount(string sqlDataBaseConfig, string ExcludeHeadCountCofnig, System.DateTime dFromDate, System.DateTime dToDate, AccessTokenDB accesstoken);
        /// <summary>
        /// Takes the same arguments as StandardHeadCount but returns a DataSet instead of an int.
        /// </summary>
        [OperationContract]
        DataSet StandardHeadCountSetup(string sqlDataBaseConfig, string ExcludeHeadCountCofnig, System.DateTime dFromDate, System.DateTime dToDate, AccessTokenDB accesstoken);
        /// <summary>
        /// Returns a DataSet and also passes Message back through ref.
        /// </summary>
        [OperationContract]
        DataSet CpfMaxCalculation(DataSet ds, ref string Message, AccessToken accesstoken);
    }
}
