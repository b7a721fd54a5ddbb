namespace Lorrerex.eSolution.ePayroll.AllowanceService
{
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class AllowanceBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.AllowanceService.IAllowanceBAL>, Lorrerex.eSolution.ePayroll.AllowanceService.IAllowanceBAL {
        
        public AllowanceBALClient() {
        }
        
        public AllowanceBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AllowanceBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AllowanceBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AllowanceBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public bool AllowanceCodeExists(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.AllowanceCodeExists(allowance, accesstoken);
        }
        
        public bool AllowanceCodeExistsInEmployeeAllowance(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.AllowanceCodeExistsInEmployeeAllowance(allowance, accesstoken);
        }
        
        public bool AllowanceCodeExistsInPHTRXTable(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.AllowanceCodeExistsInPHTRXTable(allowance, accesstoken);
        }
        
        public int Delete(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Delete(allowance, accesstoken);
        }
        
        public string GetLatestColumnSequenceFromImporttrxdt(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetLatestColumnSequenceFromImporttrxdt(accesstoken);
        }
        
        public string GetLatestReportIDFromReportCodeMaster(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetLatestReportIDFromReportCodeMaster(accesstoken);
        }
        
        public string GetLatestVAIDFromFormulCode(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetLatestVAIDFromFormulCode(accesstoken);
        }
        
        public int Insert(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.Insert(allowance, accesstoken);
        }
        
        public void InsertFormulaCode(Lorrerex.eSolution.ePayroll.BO.FormulaCode formulacode, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.InsertFormulaCode(formulacode, accesstoken);
        }
        
        public void InsertImportTraxdt(Lorrerex.eSolution.ePayroll.BO.ImportTransaction importtanx, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.InsertImportTraxdt(importtanx, accesstoken);
        }
        
        public void InsertPParaPR(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.InsertPParaPR(profile, accesstoken);
        }
        
        public void InsertReportCodeMaster(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster reportcodemaster, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.InsertReportCodeMaster(reportcodemaster, accesstoken);
        }
        
        public void LoadbyAutoID(ref Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.LoadbyAutoID(ref allowance, accesstoken);
        }
        
        public System.Data.DataSet LoadByYear(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadByYear(period, accesstoken);
        }
        
        public System.Data.DataSet LoadByYearandSearchandRowRange(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.Search search, Lorrerex.eSolution.ePayroll.BO.RowRange rowrange, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadByYearandSearchandRowRange(allowance, search, rowrange, accesstoken);
        }
        
        public System.Data.DataSet LoadCodeandDescriptionbyYear(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCodeandDescriptionbyYear(period, accesstoken);
        }
        
        public System.Data.DataSet LoadUniqueAllowanceCodeByYear(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadUniqueAllowanceCodeByYear(allowance, accesstoken);
        }
        
        public int SearchCount(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.Search search, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.SearchCount(allowance, search, accesstoken);
        }
        
        public void Update(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Update(allowance, accesstoken);
        }
        
        public System.Data.DataSet LoadAllowanceDeductList(Lorrerex.eSolution.ePayroll.BO.Company company, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Allowance> allowances, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.ReportUtility reportutility, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllowanceDeductList(company, allowances, period, reportutility, accesstoken);
        }
        
        public System.Data.DataSet LoadAllowanceByNSPActive(ref Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllowanceByNSPActive(ref allowance, accesstoken);
        }
        
        public int UpdateNSP(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Allowance> allowlst, Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.UpdateNSP(allowlst, profile, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.AllowanceSetup> LoadDataForAllowanceSetupGrid(Lorrerex.eSolution.ePayroll.BO.AllowanceSetup obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.LoadDataForAllowanceSetupGrid(obj, accesstoken);
        }
        
        public Lorrerex.eSolution.ePayroll.BO.ThrifAndLoanSetup LoadDataForThrifAndLoan(Lorrerex.eSolution.ePayroll.BO.ThrifAndLoanSetup obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDataForThrifAndLoan(obj, accesstoken);
        }
        
        public void InsertThrifAndLoan(Lorrerex.eSolution.ePayroll.BO.ThrifAndLoanSetup obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.InsertThrifAndLoan(obj, accesstoken);
        }
        
        public void UpdateThrifAndLoan(Lorrerex.eSolution.ePayroll.BO.ThrifAndLoanSetup obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateThrifAndLoan(obj, accesstoken);
        }
        
        public System.Data.DataSet LoadUniqueAllowanceCodeByYearAndRate(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadUniqueAllowanceCodeByYearAndRate(allowance, accesstoken);
        }
        
        public decimal GetBonusAmountByAllowanceCode(string AllowCode, int Year, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetBonusAmountByAllowanceCode(AllowCode, Year, accesstoken);
        }
        
        public System.Data.DataSet LoadByYearAndCode(Lorrerex.eSolution.ePayroll.BO.Allowance allow, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadByYearAndCode(allow, accesstoken);
        }
        
        public void UpdateAllowDesc(Lorrerex.eSolution.ePayroll.BO.Allowance allowance, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateAllowDesc(allowance, accesstoken);
        }
        
        public void SaveAllowMap(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.AllowMapping> lsobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveAllowMap(lsobj, accesstoken);
        }
        
        public void DeleteAllowMap(Lorrerex.eSolution.ePayroll.BO.AllowMapping obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteAllowMap(obj, accesstoken);
        }
        
        public System.Data.DataSet LoadAllowMap(Lorrerex.eSolution.ePayroll.BO.AllowMapping obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllowMap(obj, accesstoken);
        }
        
        public void GetEmployeeForMatrixTable(Lorrerex.eSolution.ePayroll.BO.AllowMapping obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.GetEmployeeForMatrixTable(obj, accesstoken);
        }
        
        public System.Data.DataSet LoadAllAllowMap(string Year, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllAllowMap(Year, accesstoken);
        }
        
        public System.Data.DataSet GetIsTaxAndDescription(Lorrerex.eSolution.ePayroll.BO.Allowance obj, Lorrerex.eSolution.ePayroll.BO.AccessToken token) {
            return base.Channel.GetIsTaxAndDescription(obj, token);
        }
        
        public void UpdateOWS(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Allowance> allowlst, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateOWS(allowlst, accesstoken);
        }
        
        public void SaveIsActive(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Allowance> lst, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveIsActive(lst, accesstoken);
        }
        
        public void SaveCustomizedIndicator(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Allowance> lst, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveCustomizedIndicator(lst, accesstoken);
        }
        
        public System.Data.DataSet GetAllocationByAllowanceCode(string AllownaceCode, Lorrerex.eSolution.ePayroll.BO.AccessToken token) {
            return base.Channel.GetAllocationByAllowanceCode(AllownaceCode, token);
        }
        
        public System.Data.DataSet GetAllocationMaster(Lorrerex.eSolution.ePayroll.BO.AccessToken token) {
            return base.Channel.GetAllocationMaster(token);
        }
        
        public void SaveAllocationService(decimal dFrom, decimal dTo, string Description, int ID, Lorrerex.eSolution.ePayroll.BO.AccessToken token) {
            base.Channel.SaveAllocationService(dFrom, dTo, Description, ID, token);
        }
        
        public void SaveAllocationAllowance(string Code, decimal Amount, int ALSID, int ID, Lorrerex.eSolution.ePayroll.BO.AccessToken token) {
            base.Channel.SaveAllocationAllowance(Code, Amount, ALSID, ID, token);
        }
        
        public void DeleteAllocationService(int ID, Lorrerex.eSolution.ePayroll.BO.AccessToken token) {
            base.Channel.DeleteAllocationService(ID, token);
        }
        
        public System.Data.DataSet GetVariableServicePointByCompanyCode(string CompanyCode, int Year, Lorrerex.eSolution.ePayroll.BO.AccessToken token) {
            return base.Channel.GetVariableServicePointByCompanyCode(CompanyCode, Year, token);
        }
        
        public void SaveVariableServicePoint(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.VariableServicePoint> listObj, Lorrerex.eSolution.ePayroll.BO.AccessToken token) {
            base.Channel.SaveVariableServicePoint(listObj, token);
        }
    }
}
