namespace Lorrerex.eSolution.ePayroll.PDetailService {
    using System.Data;
    using System.ServiceModel;
    using Lorrerex.eSolution.ePayroll.BO;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PDetail))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PHeader))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PDetail[]))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PLogic))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TCondition))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password[]))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock[]))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory[]))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank[]))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre[]))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TableRef))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.WorkerPayroll))]
    [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Text.StringBuilder))]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="PDetailService.IPDetailBAL")]
    public interface IPDetailBAL {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDetailBAL/Delete", ReplyAction="http://tempuri.org/IPDetailBAL/DeleteResponse")]
        void Delete(Lorrerex.eSolution.ePayroll.BO.PDetail PDetail, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDetailBAL/Insert", ReplyAction="http://tempuri.org/IPDetailBAL/InsertResponse")]
        void Insert(ref Lorrerex.eSolution.ePayroll.BO.PDetail PDetail, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDetailBAL/Load", ReplyAction="http://tempuri.org/IPDetailBAL/LoadResponse")]
        System.Data.DataSet Load(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDetailBAL/LoadbyPHeader", ReplyAction="http://tempuri.org/IPDetailBAL/LoadbyPHeaderResponse")]
        System.Data.DataSet LoadbyPHeader(Lorrerex.eSolution.ePayroll.BO.PHeader PHeader, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDetailBAL/LoadInDepthDataSet", ReplyAction="http://tempuri.org/IPDetailBAL/LoadInDepthDataSetResponse")]
        System.Data.DataSet LoadInDepthDataSet(Lorrerex.eSolution.ePayroll.BO.PHeader PHeader, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDetailBAL/Update", ReplyAction="http://tempuri.org/IPDetailBAL/UpdateResponse")]
        void Update(Lorrerex.eSolution.ePayroll.BO.PDetail PDetail, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDetailBAL/LoadInDepth", ReplyAction="http://tempuri.org/IPDetailBAL/LoadInDepthResponse")]
        void LoadInDepth(ref Lorrerex.eSolution.ePayroll.BO.PHeader PHeader, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDetailBAL/RunPdetailLogic", ReplyAction="http://tempuri.org/IPDetailBAL/RunPdetailLogicResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.User))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Profile))]
        string RunPdetailLogic(Lorrerex.eSolution.ePayroll.BO.PHeader pheader, Lorrerex.eSolution.ePayroll.BO.TableRef tablereftemp, bool automate, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDetailBAL/LoadAllByTHeaderID", ReplyAction="http://tempuri.org/IPDetailBAL/LoadAllByTHeaderIDResponse")]
        System.Data.DataSet LoadAllByTHeaderID(Lorrerex.eSolution.ePayroll.BO.THeader header, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDetailBAL/GetPlogicByTheader", ReplyAction="http://tempuri.org/IPDetailBAL/GetPlogicByTheaderResponse")]
        System.Data.DataSet GetPlogicByTheader(int PHID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDetailBAL/RunDirectImport", ReplyAction="http://tempuri.org/IPDetailBAL/RunDirectImportResponse")]
        string RunDirectImport(System.Data.DataSet ds, string QueryAll, string FileName, string Period, string Cycle, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDetailBAL/DeleteWorkerPayrollMasterByPeriodAndCycle", ReplyAction="http://tempuri.org/IPDetailBAL/DeleteWorkerPayrollMasterByPeriodAndCycleResponse" +
            "")]
        void DeleteWorkerPayrollMasterByPeriodAndCycle(string EmpNoList, string Period, string Cycle, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDetailBAL/ProcessWorkerPayroll", ReplyAction="http://tempuri.org/IPDetailBAL/ProcessWorkerPayrollResponse")]
        System.Text.StringBuilder ProcessWorkerPayroll(string EmpNo, string Period, string Cycle, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDetailBAL/GetDataWorkerPayroll", ReplyAction="http://tempuri.org/IPDetailBAL/GetDataWorkerPayrollResponse")]
        System.Data.DataSet GetDataWorkerPayroll(string Query, string Period, string Cycle, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDetailBAL/GetWorkerPayrollDetailsByMasterID", ReplyAction="http://tempuri.org/IPDetailBAL/GetWorkerPayrollDetailsByMasterIDResponse")]
        System.Data.DataSet GetWorkerPayrollDetailsByMasterID(int ID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDetailBAL/DeleteWorkerPayrollMasterByFileID", ReplyAction="http://tempuri.org/IPDetailBAL/DeleteWorkerPayrollMasterByFileIDResponse")]
        void DeleteWorkerPayrollMasterByFileID(Lorrerex.eSolution.ePayroll.BO.WorkerPayroll obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDetailBAL/DeleteTableRef", ReplyAction="http://tempuri.org/IPDetailBAL/DeleteTableRefResponse")]
        void DeleteTableRef(string EmpNoList, string Period, string Cycle, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IPDetailBAL/LoadDocumentAndPeriodAndCycleByUserIDAndDocName", ReplyAction="http://tempuri.org/IPDetailBAL/LoadDocumentAndPeriodAndCycleByUserIDAndDocNameResponse" +
            "")]
        System.Data.DataSet LoadDocumentAndPeriodAndCycleByUserIDAndDocName(string UserID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
    }
}
