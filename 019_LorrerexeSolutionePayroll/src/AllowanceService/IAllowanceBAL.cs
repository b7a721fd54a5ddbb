namespace Lorrerex.eSolution.ePayroll.AllowanceService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="AllowanceService.IAllowanceBAL")]
    public interface IAllowanceBAL
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/AllowanceCodeExists", ReplyAction="http://tempuri.org/IAllowanceBAL/AllowanceCodeExistsResponse")]
        bool AllowanceCodeExists(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/AllowanceCodeExistsInEmployeeAllowance", ReplyAction="http://tempuri.org/IAllowanceBAL/AllowanceCodeExistsInEmployeeAllowanceResponse")]
        bool AllowanceCodeExistsInEmployeeAllowance(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/AllowanceCodeExistsInPHTRXTable", ReplyAction="http://tempuri.org/IAllowanceBAL/AllowanceCodeExistsInPHTRXTableResponse")]
        bool AllowanceCodeExistsInPHTRXTable(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/Delete", ReplyAction="http://tempuri.org/IAllowanceBAL/DeleteResponse")]
        int Delete(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/GetLatestColumnSequenceFromImporttrxdt", ReplyAction="http://tempuri.org/IAllowanceBAL/GetLatestColumnSequenceFromImporttrxdtResponse")]
        string GetLatestColumnSequenceFromImporttrxdt(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/GetLatestReportIDFromReportCodeMaster", ReplyAction="http://tempuri.org/IAllowanceBAL/GetLatestReportIDFromReportCodeMasterResponse")]
        string GetLatestReportIDFromReportCodeMaster(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/GetLatestVAIDFromFormulCode", ReplyAction="http://tempuri.org/IAllowanceBAL/GetLatestVAIDFromFormulCodeResponse")]
        string GetLatestVAIDFromFormulCode(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/Insert", ReplyAction="http://tempuri.org/IAllowanceBAL/InsertResponse")]
        int Insert(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/InsertFormulaCode", ReplyAction="http://tempuri.org/IAllowanceBAL/InsertFormulaCodeResponse")]
        void InsertFormulaCode(Lorrerex.eSolution.ePayroll.BO.FormulaCode formulacode, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/InsertImportTraxdt", ReplyAction="http://tempuri.org/IAllowanceBAL/InsertImportTraxdtResponse")]
        void InsertImportTraxdt(Lorrerex.eSolution.ePayroll.BO.ImportTransaction importtanx, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/InsertPParaPR", ReplyAction="http://tempuri.org/IAllowanceBAL/InsertPParaPRResponse")]
        void InsertPParaPR(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/InsertReportCodeMaster", ReplyAction="http://tempuri.org/IAllowanceBAL/InsertReportCodeMasterResponse")]
        void InsertReportCodeMaster(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster reportcodemaster, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/LoadbyAutoID", ReplyAction="http://tempuri.org/IAllowanceBAL/LoadbyAutoIDResponse")]
        void LoadbyAutoID(ref Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/LoadByYear", ReplyAction="http://tempuri.org/IAllowanceBAL/LoadByYearResponse")]
        System.Data.DataSet LoadByYear(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/LoadByYearandSearchandRowRange", ReplyAction="http://tempuri.org/IAllowanceBAL/LoadByYearandSearchandRowRangeResponse")]
        System.Data.DataSet LoadByYearandSearchandRowRange(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.Search search, Lorrerex.eSolution.ePayroll.BO.RowRange rowrange, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/LoadCodeandDescriptionbyYear", ReplyAction="http://tempuri.org/IAllowanceBAL/LoadCodeandDescriptionbyYearResponse")]
        System.Data.DataSet LoadCodeandDescriptionbyYear(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/LoadUniqueAllowanceCodeByYear", ReplyAction="http://tempuri.org/IAllowanceBAL/LoadUniqueAllowanceCodeByYearResponse")]
        System.Data.DataSet LoadUniqueAllowanceCodeByYear(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/SearchCount", ReplyAction="http://tempuri.org/IAllowanceBAL/SearchCountResponse")]
        int SearchCount(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.Search search, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/Update", ReplyAction="http://tempuri.org/IAllowanceBAL/UpdateResponse")]
        void Update(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/LoadAllowanceDeductList", ReplyAction="http://tempuri.org/IAllowanceBAL/LoadAllowanceDeductListResponse")]
        System.Data.DataSet LoadAllowanceDeductList(Lorrerex.eSolution.ePayroll.BO.Company company, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Allowance> allowances, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportutility, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/LoadAllowanceByNSPActive", ReplyAction="http://tempuri.org/IAllowanceBAL/LoadAllowanceByNSPActiveResponse")]
        System.Data.DataSet LoadAllowanceByNSPActive(ref Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/UpdateNSP", ReplyAction="http://tempuri.org/IAllowanceBAL/UpdateNSPResponse")]
        int UpdateNSP(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Allowance> allowlst, Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/LoadDataForAllowanceSetupGrid", ReplyAction="http://tempuri.org/IAllowanceBAL/LoadDataForAllowanceSetupGridResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.AllowanceSetup> LoadDataForAllowanceSetupGrid(Lorrerex.eSolution.ePayroll.BO.AllowanceSetup obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/LoadDataForThrifAndLoan", ReplyAction="http://tempuri.org/IAllowanceBAL/LoadDataForThrifAndLoanResponse")]
        Lorrerex.eSolution.ePayroll.BO.ThrifAndLoanSetup LoadDataForThrifAndLoan(Lorrerex.eSolution.ePayroll.BO.ThrifAndLoanSetup obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/InsertThrifAndLoan", ReplyAction="http://tempuri.org/IAllowanceBAL/InsertThrifAndLoanResponse")]
        void InsertThrifAndLoan(Lorrerex.eSolution.ePayroll.BO.ThrifAndLoanSetup obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/UpdateThrifAndLoan", ReplyAction="http://tempuri.org/IAllowanceBAL/UpdateThrifAndLoanResponse")]
        void UpdateThrifAndLoan(Lorrerex.eSolution.ePayroll.BO.ThrifAndLoanSetup obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/LoadUniqueAllowanceCodeByYearAndRate", ReplyAction="http://tempuri.org/IAllowanceBAL/LoadUniqueAllowanceCodeByYearAndRateResponse")]
        System.Data.DataSet LoadUniqueAllowanceCodeByYearAndRate(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/GetBonusAmountByAllowanceCode", ReplyAction="http://tempuri.org/IAllowanceBAL/GetBonusAmountByAllowanceCodeResponse")]
        decimal GetBonusAmountByAllowanceCode(string AllowCode, int Year, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/LoadByYearAndCode", ReplyAction="http://tempuri.org/IAllowanceBAL/LoadByYearAndCodeResponse")]
        System.Data.DataSet LoadByYearAndCode(Lorrerex.eSolution.ePayroll.BO.Allowance allow, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/UpdateAllowDesc", ReplyAction="http://tempuri.org/IAllowanceBAL/UpdateAllowDescResponse")]
        void UpdateAllowDesc(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/SaveAllowMap", ReplyAction="http://tempuri.org/IAllowanceBAL/SaveAllowMapResponse")]
        void SaveAllowMap(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.AllowMapping> lsobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/DeleteAllowMap", ReplyAction="http://tempuri.org/IAllowanceBAL/DeleteAllowMapResponse")]
        void DeleteAllowMap(Lorrerex.eSolution.ePayroll.BO.AllowMapping obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/LoadAllowMap", ReplyAction="http://tempuri.org/IAllowanceBAL/LoadAllowMapResponse")]
        System.Data.DataSet LoadAllowMap(Lorrerex.eSolution.ePayroll.BO.AllowMapping obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/GetEmployeeForMatrixTable", ReplyAction="http://tempuri.org/IAllowanceBAL/GetEmployeeForMatrixTableResponse")]
        void GetEmployeeForMatrixTable(Lorrerex.eSolution.ePayroll.BO.AllowMapping obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/LoadAllAllowMap", ReplyAction="http://tempuri.org/IAllowanceBAL/LoadAllAllowMapResponse")]
        System.Data.DataSet LoadAllAllowMap(string Year, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/GetIsTaxAndDescription", ReplyAction="http://tempuri.org/IAllowanceBAL/GetIsTaxAndDescriptionResponse")]
        System.Data.DataSet GetIsTaxAndDescription(Lorrerex.eSolution.ePayroll.BO.Allowance obj, Lorrerex.eSolution.ePayroll.BO.AccessToken token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/UpdateOWS", ReplyAction="http://tempuri.org/IAllowanceBAL/UpdateOWSResponse")]
        void UpdateOWS(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Allowance> allowlst, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/SaveIsActive", ReplyAction="http://tempuri.org/IAllowanceBAL/SaveIsActiveResponse")]
        void SaveIsActive(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Allowance> lst, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/SaveCustomizedIndicator", ReplyAction="http://tempuri.org/IAllowanceBAL/SaveCustomizedIndicatorResponse")]
        void SaveCustomizedIndicator(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Allowance> lst, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/GetAllocationByAllowanceCode", ReplyAction="http://tempuri.org/IAllowanceBAL/GetAllocationByAllowanceCodeResponse")]
        System.Data.DataSet GetAllocationByAllowanceCode(string AllownaceCode, Lorrerex.eSolution.ePayroll.BO.AccessToken token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/GetAllocationMaster", ReplyAction="http://tempuri.org/IAllowanceBAL/GetAllocationMasterResponse")]
        System.Data.DataSet GetAllocationMaster(Lorrerex.eSolution.ePayroll.BO.AccessToken token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/SaveAllocationService", ReplyAction="http://tempuri.org/IAllowanceBAL/SaveAllocationServiceResponse")]
        void SaveAllocationService(decimal dFrom, decimal dTo, string Description, int ID, Lorrerex.eSolution.ePayroll.BO.AccessToken token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/SaveAllocationAllowance", ReplyAction="http://tempuri.org/IAllowanceBAL/SaveAllocationAllowanceResponse")]
        void SaveAllocationAllowance(string Code, decimal Amount, int ALSID, int ID, Lorrerex.eSolution.ePayroll.BO.AccessToken token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/DeleteAllocationService", ReplyAction="http://tempuri.org/IAllowanceBAL/DeleteAllocationServiceResponse")]
        void DeleteAllocationService(int ID, Lorrerex.eSolution.ePayroll.BO.AccessToken token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/GetVariableServicePointByCompanyCode", ReplyAction="http://tempuri.org/IAllowanceBAL/GetVariableServicePointByCompanyCodeResponse")]
        System.Data.DataSet GetVariableServicePointByCompanyCode(string CompanyCode, int Year, Lorrerex.eSolution.ePayroll.BO.AccessToken token);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAllowanceBAL/SaveVariableServicePoint", ReplyAction="http://tempuri.org/IAllowanceBAL/SaveVariableServicePointResponse")]
        void SaveVariableServicePoint(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.VariableServicePoint> listObj, Lorrerex.eSolution.ePayroll.BO.AccessToken token);
    }
}
