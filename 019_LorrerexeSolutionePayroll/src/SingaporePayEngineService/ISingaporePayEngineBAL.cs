namespace Lorrerex.eSolution.ePayroll.SingaporePayEngineService {
    using System.CodeDom.Compiler;
    using System.ServiceModel;

    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContractAttribute(ConfigurationName="SingaporePayEngineService.ISingaporePayEngineBAL")]
    public interface ISingaporePayEngineBAL {
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/LoadEmpInfoByEmpNo", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/LoadEmpInfoByEmpNoResponse")]
        Lorrerex.eSolution.ePayroll.BO.EmployeeData LoadEmpInfoByEmpNo(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem objQuery, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/LoadModifyPayRecordDataByEmpNoAndPeriodAndCyc" +
            "le", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/LoadModifyPayRecordDataByEmpNoAndPeriodAndCyc" +
            "leResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ModifyRecord> LoadModifyPayRecordDataByEmpNoAndPeriodAndCycle(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem objQuery, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/LoadProcessedEmpNoAndNameByPeriodAndCycle", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/LoadProcessedEmpNoAndNameByPeriodAndCycleRespons" +
            "e")]
        System.Data.DataSet LoadProcessedEmpNoAndNameByPeriodAndCycle(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem objQuery, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/SaveModifyPayRecord", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/SaveModifyPayRecordResponse")]
        bool SaveModifyPayRecord(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ModifyRecord> newobj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/SaveModifyPayRecordUpdateFundContribution", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/SaveModifyPayRecordUpdateFundContribution" +
            "Response")]
        bool SaveModifyPayRecordUpdateFundContribution(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ModifyRecord> listobj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/LoadUpdateFundContribution", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/LoadUpdateFundContributionResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ModifyRecord> LoadUpdateFundContribution(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/DeleteModifyPayRecordByID", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/DeleteModifyPayRecordByIDResponse")]
        bool DeleteModifyPayRecordByID(Lorrerex.eSolution.ePayroll.BO.ModifyRecord obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/GetExChangeRate", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/GetExChangeRateResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ExRateData> GetExChangeRate(Lorrerex.eSolution.ePayroll.BO.ExRateData obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/GetExChangeRateByPeriodAndCurrCode", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/GetExChangeRateByPeriodAndCurrCodeRespo" +
            "nse")]
        double GetExChangeRateByPeriodAndCurrCode(Lorrerex.eSolution.ePayroll.BO.ExRateData obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/UpdateConvertTriaMode", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/UpdateConvertTriaModeResponse")]
        bool UpdateConvertTriaMode(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/AuditModifyRecordProrate", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/AuditModifyRecordProrateResponse")]
        void AuditModifyRecordProrate(Lorrerex.eSolution.ePayroll.BO.ModifyRecord obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/ProcessForReport", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/ProcessForReportResponse")]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeData))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ExRateData))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ModifyRecord>))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ModifyRecord))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ExRateData>))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FilterBy))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayMessage))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.MediSaveForm))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.MediSave>))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.MediSave))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReimbursementList))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessToken))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.User))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Password>))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Profile))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AllowBackPay))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeProgression))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock>))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Statutory>))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Bank>))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre>))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<int>))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<string>))]
        System.Data.DataSet ProcessForReport(Lorrerex.eSolution.ePayroll.BO.FilterBy filter, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken, Lorrerex.DbUtil.DbConnect dbconn);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/SaveRemark", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/SaveRemarkResponse")]
        void SaveRemark(Lorrerex.eSolution.ePayroll.BO.PayMessage obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/LoadRemark", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/LoadRemarkResponse")]
        Lorrerex.eSolution.ePayroll.BO.PayMessage LoadRemark(Lorrerex.eSolution.ePayroll.BO.PayMessage obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/ValidateEmployeeBeforeProcess", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/ValidateEmployeeBeforeProcessRespo" +
            "nse")]
        Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ ValidateEmployeeBeforeProcess(string EmpNo, string Period, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/AdjustVolCpf", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/AdjustVolCpfResponse")]
        void AdjustVolCpf(Lorrerex.eSolution.ePayroll.BO.PayMessage obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/GetProcessEmployee", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/GetProcessEmployeeResponse")]
        System.Data.DataSet GetProcessEmployee(Lorrerex.eSolution.ePayroll.BO.FilterBy obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/GetAmoutNotAffectGross", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/GetAmoutNotAffectGrossResponse")]
        double GetAmoutNotAffectGross(Lorrerex.eSolution.ePayroll.BO.ModifyRecord obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/InsertIntoTableRef", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/InsertIntoTableRefResponse")]
        System.Data.DataSet InsertIntoTableRef(string QueryAll, string AllowanCode, System.DateTime FromDate, System.DateTime ToDate, string Period, string Cycle, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/GetLeaveEnashReport", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/GetLeaveEnashReportResponse")]
        System.Data.DataSet GetLeaveEnashReport(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/DeleteFixedPayCode", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/DeleteFixedPayCodeResponse")]
        bool DeleteFixedPayCode(Lorrerex.eSolution.ePayroll.BO.ModifyRecord obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/ProcessMsoMedisave", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/ProcessMsoMedisaveResponse")]
        void ProcessMsoMedisave(Lorrerex.eSolution.ePayroll.BO.MediSaveForm obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/LoadMedisave", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/LoadMedisaveResponse")]
        System.Data.DataSet LoadMedisave(Lorrerex.eSolution.ePayroll.BO.MediSaveForm obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/UpdateMediSaveByID", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/UpdateMediSaveByIDResponse")]
        void UpdateMediSaveByID(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.MediSave> lsobj, Lorrerex.eSolution.ePayroll.BO.MediSaveForm obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB access);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/DeleteMediSaveByPeriodAndQuery", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/DeleteMediSaveByPeriodAndQueryResponse")]
        void DeleteMediSaveByPeriodAndQuery(Lorrerex.eSolution.ePayroll.BO.MediSaveForm obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/DeleteMediSaveByID", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/DeleteMediSaveByIDResponse")]
        void DeleteMediSaveByID(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.MediSave> lsobj, Lorrerex.eSolution.ePayroll.BO.MediSaveForm obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB access);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/GetMsoSummaryReport", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/GetMsoSummaryReportResponse")]
        System.Data.DataSet GetMsoSummaryReport(Lorrerex.eSolution.ePayroll.BO.MediSaveForm obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/GetReimbursementList", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/GetReimbursementListResponse")]
        System.Data.DataSet GetReimbursementList(Lorrerex.eSolution.ePayroll.BO.ReimbursementList obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [OperationContractAttribute(Action="http://tempuri.org/ISingaporePayEngineBAL/TransferReimbursement", ReplyAction="http://tempuri.org/ISingaporePayEngineBAL/TransferReimbursementResponse")]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeQueryItem))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeData))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ExRateData))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ModifyRecord>))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ModifyRecord))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.ExRateData>))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FilterBy))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayMessage))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.MediSaveForm))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.MediSave>))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.MediSave))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReimbursementList))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Password>))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AllowBackPay))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock>))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Statutory>))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Bank>))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre>))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<int>))]
        [ServiceKnownTypeAttribute(typeof(System.Collections.Generic.List<string>))]
        [ServiceKnownTypeAttribute(typeof(Lorrerex.DbUtil.DbConnect))]
        void TransferReimbursement(Lorrerex.eSolution.ePayroll.BO.ReimbursementList obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
    }
}
