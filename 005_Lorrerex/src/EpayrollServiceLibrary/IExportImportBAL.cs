/*
 * Handles spreadsheet and DataSet import and export: reading a file into a DataSet, loading a
 * DataSet into one or many tables, validating and deleting rows, importing share options, an
 * API-standard import keyed by template name, and moving employee data to another database. Most
 * operations report back through ref arguments, which WCF sends to the service and returns with
 * the reply.
 */
using System.Data;
using System.Data.Sql;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface IExportImportBAL
    {
        /// <summary>
        /// exporttablename and obj are ref, so the table names and error details the service sets
        /// come back to the caller.
        /// </summary>
        [OperationContract]
        DataSet ReadExcellDataAndReturnDataSet(PHeader pheader, ref string[] exporttablename, ref ERROR_OBJ obj,
            AccessTokenDB accesstoken);

        /// <summary>
        /// Status and errobj are ref, so the outcome text and error object written by the service
        /// reach the caller.
        /// </summary>
        [OperationContract]
        void ImportDataSetDataToTable(PHeader pheader, DataSet ds, ref string Status, ref ERROR_OBJ errobj, string tablename,
            AccessTokenDB accesstoken, bool delete);

        [OperationContract]
        void ImportMultipleTable(PHeader pheader, DataSet ds, ref string Status, ref ERROR_OBJ errobj, string tablename,
            AccessTokenDB accesstoken, bool delete);

        /// <summary>
        /// Takes server, database, user and password directly instead of an access token, along
        /// with transaction and encryption flags.
        /// </summary>
        [OperationContract]
        bool GenerateEmpProsData(string ServerName, string DbName, string UserID, string Pw, bool bWithTrans, bool bIsEncryptData, TransferItem item);

        [OperationContract]
        void CheckAndDeleteExistingEmpShareOption(ShareOptions obj, AccessTokenDB accessTokenDB);
        [OperationContract]
        string ProcessDarWinImportFromAPIStandardDataSet(DataSet ds, string TemplateName, AccessToken access);

        [OperationContract]
        DataSet ConvertFileToDataset(PHeader pheader, ref string[] exporttablename, ref ERROR_OBJ obj,
            AccessTokenDB accesstoken);

        /// <summary>
        /// Success and error messages go into the two ref StringBuilders, so callers read both
        /// after the call.
        /// </summary>
        [OperationContract]
        void ValidateAndDeleteRecord(DataTable dt, string tableName, int projectStartYear, ref System.Text.StringBuilder successMsgBuilder, 
            ref System.Text.StringBuilder errorMsgBuilder, PHeader pHeader, AccessTokenDB accesstoken);
        
        [OperationContract]
        bool ImportShareOption(ShareOptions obj, bool isA8bNoPaging, AccessToken accesstoken);
    }
}
