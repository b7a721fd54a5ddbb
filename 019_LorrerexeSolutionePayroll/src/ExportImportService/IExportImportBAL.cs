using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Threading.Tasks;
using Lorrerex.eSolution.ePayroll.BO;


namespace Lorrerex.eSolution.ePayroll.ExportImportService
{
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(ConfigurationName = "ExportImportService.IExportImportBAL")]
    public interface IExportImportBAL
    {

        // CODEGEN: Generating message contract since the wrapper name (ReadExcellDataAndReturnDataSetRequest) of message ReadExcellDataAndReturnDataSetRequest does not match the default value (ReadExcellDataAndReturnDataSet)
        [OperationContract(Action = "http://tempuri.org/IExportImportBAL/ReadExcellDataAndReturnDataSet", ReplyAction = "http://tempuri.org/IExportImportBAL/ReadExcellDataAndReturnDataSetResponse")]
        ReadExcellDataAndReturnDataSetResponse ReadExcellDataAndReturnDataSet(ReadExcellDataAndReturnDataSetRequest request);

        // CODEGEN: Generating message contract since the wrapper name (ReadExcellDataAndReturnDataSetRequest) of message ReadExcellDataAndReturnDataSetRequest does not match the default value (ReadExcellDataAndReturnDataSet)
        [OperationContract(Action = "http://tempuri.org/IExportImportBAL/ReadExcellDataAndReturnDataSet", ReplyAction = "http://tempuri.org/IExportImportBAL/ReadExcellDataAndReturnDataSetResponse")]
        Task<ReadExcellDataAndReturnDataSetResponse> ReadExcellDataAndReturnDataSetAsync(ReadExcellDataAndReturnDataSetRequest request);

        // CODEGEN: Generating message contract since the wrapper name (ImportDataSetDataToTableRequest) of message ImportDataSetDataToTableRequest does not match the default value (ImportDataSetDataToTable)
        [OperationContract(Action = "http://tempuri.org/IExportImportBAL/ImportDataSetDataToTable", ReplyAction = "http://tempuri.org/IExportImportBAL/ImportDataSetDataToTableResponse")]
        ImportDataSetDataToTableResponse ImportDataSetDataToTable(ImportDataSetDataToTableRequest request);

        // CODEGEN: Generating message contract since the wrapper name (ImportDataSetDataToTableRequest) of message ImportDataSetDataToTableRequest does not match the default value (ImportDataSetDataToTable)
        [OperationContract(Action = "http://tempuri.org/IExportImportBAL/ImportDataSetDataToTable", ReplyAction = "http://tempuri.org/IExportImportBAL/ImportDataSetDataToTableResponse")]
        Task<ImportDataSetDataToTableResponse> ImportDataSetDataToTableAsync(ImportDataSetDataToTableRequest request);

        // CODEGEN: Generating message contract since the wrapper name (ImportMultipleTableRequest) of message ImportMultipleTableRequest does not match the default value (ImportMultipleTable)
        [OperationContract(Action = "http://tempuri.org/IExportImportBAL/ImportMultipleTable", ReplyAction = "http://tempuri.org/IExportImportBAL/ImportMultipleTableResponse")]
        ImportMultipleTableResponse ImportMultipleTable(ImportMultipleTableRequest request);

        // CODEGEN: Generating message contract since the wrapper name (ImportMultipleTableRequest) of message ImportMultipleTableRequest does not match the default value (ImportMultipleTable)
        [OperationContract(Action = "http://tempuri.org/IExportImportBAL/ImportMultipleTable", ReplyAction = "http://tempuri.org/IExportImportBAL/ImportMultipleTableResponse")]
        Task<ImportMultipleTableResponse> ImportMultipleTableAsync(ImportMultipleTableRequest request);

        [OperationContract(Action = "http://tempuri.org/IExportImportBAL/GenerateEmpProsData", ReplyAction = "http://tempuri.org/IExportImportBAL/GenerateEmpProsDataResponse")]
        bool GenerateEmpProsData(string ServerName, string DbName, string UserID, string Pw, bool bWithTrans, bool bIsEncryptData, Lorrerex.eSolution.ePayroll.BO.TransferItem item);

        [OperationContract(Action = "http://tempuri.org/IExportImportBAL/GenerateEmpProsData", ReplyAction = "http://tempuri.org/IExportImportBAL/GenerateEmpProsDataResponse")]
        Task<bool> GenerateEmpProsDataAsync(string ServerName, string DbName, string UserID, string Pw, bool bWithTrans, bool bIsEncryptData, Lorrerex.eSolution.ePayroll.BO.TransferItem item);

        [OperationContract(Action = "http://tempuri.org/IExportImportBAL/CheckAndDeleteExistingEmpShareOption", ReplyAction = "http://tempuri.org/IExportImportBAL/CheckAndDeleteExistingEmpShareOptionResponse")]
        void CheckAndDeleteExistingEmpShareOption(Lorrerex.eSolution.ePayroll.BO.ShareOptions obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);

        [OperationContract(Action = "http://tempuri.org/IExportImportBAL/CheckAndDeleteExistingEmpShareOption", ReplyAction = "http://tempuri.org/IExportImportBAL/CheckAndDeleteExistingEmpShareOptionResponse")]
        Task CheckAndDeleteExistingEmpShareOptionAsync(Lorrerex.eSolution.ePayroll.BO.ShareOptions obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);

        [OperationContract(Action = "http://tempuri.org/IExportImportBAL/ProcessDarWinImportFromAPIStandardDataSet", ReplyAction = "http://tempuri.org/IExportImportBAL/ProcessDarWinImportFromAPIStandardDataSetResponse")]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PHeader))]
        [ServiceKnownType(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PDetail>))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PDetail))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.TCondition))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PLogic))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.TransferItem))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ShareOptions))]
        [ServiceKnownType(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Password>))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.AllowBackPay))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [ServiceKnownType(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock>))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [ServiceKnownType(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Statutory>))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [ServiceKnownType(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Bank>))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [ServiceKnownType(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre>))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [ServiceKnownType(typeof(System.Collections.Generic.List<System.String>))]
        [ServiceKnownType(typeof(System.Text.StringBuilder))]
        string ProcessDarWinImportFromAPIStandardDataSet(System.Data.DataSet ds, string TemplateName, Lorrerex.eSolution.ePayroll.BO.AccessToken access);

        [OperationContract(Action = "http://tempuri.org/IExportImportBAL/ProcessDarWinImportFromAPIStandardDataSet", ReplyAction = "http://tempuri.org/IExportImportBAL/ProcessDarWinImportFromAPIStandardDataSetResponse")]
        Task<string> ProcessDarWinImportFromAPIStandardDataSetAsync(System.Data.DataSet ds, string TemplateName, Lorrerex.eSolution.ePayroll.BO.AccessToken access);

        // CODEGEN: Generating message contract since the wrapper name (ConvertFileToDatasetRequest) of message ConvertFileToDatasetRequest does not match the default value (ConvertFileToDataset)
        [OperationContract(Action = "http://tempuri.org/IExportImportBAL/ConvertFileToDataset", ReplyAction = "http://tempuri.org/IExportImportBAL/ConvertFileToDatasetResponse")]
        ConvertFileToDatasetResponse ConvertFileToDataset(ConvertFileToDatasetRequest request);

        // CODEGEN: Generating message contract since the wrapper name (ConvertFileToDatasetRequest) of message ConvertFileToDatasetRequest does not match the default value (ConvertFileToDataset)
        [OperationContract(Action = "http://tempuri.org/IExportImportBAL/ConvertFileToDataset", ReplyAction = "http://tempuri.org/IExportImportBAL/ConvertFileToDatasetResponse")]
        Task<ConvertFileToDatasetResponse> ConvertFileToDatasetAsync(ConvertFileToDatasetRequest request);

        // CODEGEN: Generating message contract since the wrapper name (ValidateAndDeleteRecordRequest) of message ValidateAndDeleteRecordRequest does not match the default value (ValidateAndDeleteRecord)
        [OperationContract(Action = "http://tempuri.org/IExportImportBAL/ValidateAndDeleteRecord", ReplyAction = "http://tempuri.org/IExportImportBAL/ValidateAndDeleteRecordResponse")]
        ValidateAndDeleteRecordResponse ValidateAndDeleteRecord(ValidateAndDeleteRecordRequest request);

        // CODEGEN: Generating message contract since the wrapper name (ValidateAndDeleteRecordRequest) of message ValidateAndDeleteRecordRequest does not match the default value (ValidateAndDeleteRecord)
        [OperationContract(Action = "http://tempuri.org/IExportImportBAL/ValidateAndDeleteRecord", ReplyAction = "http://tempuri.org/IExportImportBAL/ValidateAndDeleteRecordResponse")]
        Task<ValidateAndDeleteRecordResponse> ValidateAndDeleteRecordAsync(ValidateAndDeleteRecordRequest request);

        [OperationContract(Action = "http://tempuri.org/IExportImportBAL/ImportShareOption", ReplyAction = "http://tempuri.org/IExportImportBAL/ImportShareOptionResponse")]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PHeader))]
        [ServiceKnownType(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.PDetail>))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PDetail))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.TCondition))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PLogic))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.TransferItem))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ShareOptions))]
        [ServiceKnownType(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Password>))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.AllowBackPay))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [ServiceKnownType(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock>))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [ServiceKnownType(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Statutory>))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [ServiceKnownType(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Bank>))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [ServiceKnownType(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre>))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [ServiceKnownType(typeof(System.Collections.Generic.List<System.String>))]
        [ServiceKnownType(typeof(System.Text.StringBuilder))]
        bool ImportShareOption(Lorrerex.eSolution.ePayroll.BO.ShareOptions obj, bool isA8bNoPaging, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);

        [OperationContract(Action = "http://tempuri.org/IExportImportBAL/ImportShareOption", ReplyAction = "http://tempuri.org/IExportImportBAL/ImportShareOptionResponse")]
        Task<bool> ImportShareOptionAsync(Lorrerex.eSolution.ePayroll.BO.ShareOptions obj, bool isA8bNoPaging, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
    }
}
