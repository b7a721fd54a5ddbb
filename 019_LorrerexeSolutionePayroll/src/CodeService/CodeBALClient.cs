namespace Lorrerex.eSolution.ePayroll.CodeService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class CodeBALClient : System.ServiceModel.ClientBase<Lorrerex.eSolution.ePayroll.CodeService.ICodeBAL>, Lorrerex.eSolution.ePayroll.CodeService.ICodeBAL {
        
        public CodeBALClient() {
        }
        
        public CodeBALClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CodeBALClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CodeBALClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CodeBALClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Data.DataSet LoadDesignation(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDesignation(accesstoken);
        }
        
        public System.Data.DataSet LoadCodeSetup(Lorrerex.eSolution.ePayroll.BO.Category category, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCodeSetup(category, period, accesstoken);
        }
        
        public string LoadDescriptionbyCodeandCategory(Lorrerex.eSolution.ePayroll.BO.Code code, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDescriptionbyCodeandCategory(code, accesstoken);
        }
        
        public string LoadDescriptionbySearch(Lorrerex.eSolution.ePayroll.BO.Search search, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDescriptionbySearch(search, accesstoken);
        }
        
        public System.Data.DataSet LoadCodeandDescriptionbyCategoryandIsActive(Lorrerex.eSolution.ePayroll.BO.Code code, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCodeandDescriptionbyCategoryandIsActive(code, accesstoken);
        }
        
        public void PopulateWeeklyPattern(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.PopulateWeeklyPattern(accesstoken);
        }
        
        public System.Data.DataSet LoadIDandCodeandDescriptionandApyMsgbyCategoryCode(Lorrerex.eSolution.ePayroll.BO.Category category, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadIDandCodeandDescriptionandApyMsgbyCategoryCode(category, accesstoken);
        }
        
        public void UpdateApyMsgbyID(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> codes, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateApyMsgbyID(codes, accesstoken);
        }
        
        public System.Data.DataSet LoadDistinctCodeAndDescription(Lorrerex.eSolution.ePayroll.BO.Code code, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDistinctCodeAndDescription(code, accesstoken);
        }
        
        public System.Data.DataSet LoadTenureOfService(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadTenureOfService(accesstoken);
        }
        
        public System.Data.DataSet LoadDepartment(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDepartment(accesstoken);
        }
        
        public System.Data.DataSet LoadLeave(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadLeave(accesstoken);
        }
        
        public string GetPayGroupByCategory(Lorrerex.eSolution.ePayroll.BO.Code code, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetPayGroupByCategory(code, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> LoadAllCodeByCategory(Lorrerex.eSolution.ePayroll.BO.Code obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllCodeByCategory(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> LoadAlphaCodes(Lorrerex.eSolution.ePayroll.BO.Code obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAlphaCodes(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> LoadPayGroupMasterByYear(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadPayGroupMasterByYear(period, accesstoken);
        }
        
        public void Insert(Lorrerex.eSolution.ePayroll.BO.Code obj, Lorrerex.eSolution.ePayroll.BO.ESetup0 objsetup, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Insert(obj, objsetup, accesstoken);
        }
        
        public void Delete(Lorrerex.eSolution.ePayroll.BO.Code obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Delete(obj, accesstoken);
        }
        
        public void Update(Lorrerex.eSolution.ePayroll.BO.Code obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.Update(obj, accesstoken);
        }
        
        public bool CheckIsUsedCode(Lorrerex.eSolution.ePayroll.BO.Code obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.CheckIsUsedCode(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Category> LoadCategory(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCategory(accesstoken);
        }
        
        public void UpdateWithListObj(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> listobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateWithListObj(listobj, accesstoken);
        }
        
        public System.Data.DataSet LoadDynamicImportCode(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDynamicImportCode(period, accesstoken);
        }
        
        public string LoadDynamicImportRateTypebyCode(Lorrerex.eSolution.ePayroll.BO.Code code, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDynamicImportRateTypebyCode(code, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> LoadFundCodeAndDescByYear(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadFundCodeAndDescByYear(period, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> LoadWorkCodeSetupByYear(Lorrerex.eSolution.ePayroll.BO.WorkCode obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadWorkCodeSetupByYear(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> LoadEmployerCPFNoByCountry(Lorrerex.eSolution.ePayroll.BO.Country obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadEmployerCPFNoByCountry(obj, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CodeAndDescItem> LoadCodeAndDescWithCategoryIn(Lorrerex.eSolution.ePayroll.BO.CodeItem code, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CategoryItem> item, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken) {
            return base.Channel.LoadCodeAndDescWithCategoryIn(code, item, accesstoken);
        }
        
        public System.Data.DataSet GetByCategory(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB) {
            return base.Channel.GetByCategory(param, accessTokenDB);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> LoadFundCodeAndDescByYearLORREVEX(Lorrerex.eSolution.ePayroll.BO.Period period, string EmpID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadFundCodeAndDescByYearLORREVEX(period, EmpID, accesstoken);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.OccuMap> LoadDDL(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, string code) {
            return base.Channel.LoadDDL(accesstoken, code);
        }
        
        public System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.OccuMap> LoadByOccupation(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.OccuMap newObj) {
            return base.Channel.LoadByOccupation(accesstoken, newObj);
        }
        
        public void SaveMapping(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.OccuMap> listObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.OccuMap newObj) {
            base.Channel.SaveMapping(listObj, accesstoken, newObj);
        }
        
        public System.Data.DataSet LoadDistinctOccupation(Lorrerex.eSolution.ePayroll.BO.WageHeader obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDistinctOccupation(obj, accesstoken);
        }
        
        public System.Data.DataSet LoadCodeandDescriptionbyCategoryAndMapCode(Lorrerex.eSolution.ePayroll.BO.Code code, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCodeandDescriptionbyCategoryAndMapCode(code, accesstoken);
        }
        
        public System.Data.DataSet LoadCodeByEmptTypeAndCodeAndJobGradeDataSet(Lorrerex.eSolution.ePayroll.BO.WageHeader obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCodeByEmptTypeAndCodeAndJobGradeDataSet(obj, accesstoken);
        }
        
        public void UpdateAllowanceCode(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> lstObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateAllowanceCode(lstObj, accesstoken);
        }
        
        public System.Data.DataSet LoadAllCostCtr(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.LoadAllCostCtr(accessToken);
        }
        
        public System.Data.DataSet GetAllCostCentreAndDesc(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.GetAllCostCentreAndDesc(accessToken);
        }
        
        public System.Data.DataSet LoadDepartmentMapping(Lorrerex.eSolution.ePayroll.BO.Search obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDepartmentMapping(obj, accesstoken);
        }
        
        public System.Data.DataSet LoadDepartmentMappingDropdown(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Category> lst) {
            return base.Channel.LoadDepartmentMappingDropdown(accesstoken, lst);
        }
        
        public void SaveMappingBySingaleObject(Lorrerex.eSolution.ePayroll.BO.OccuMap obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.SaveMappingBySingaleObject(obj, accesstoken);
        }
        
        public System.Data.DataSet LoadCostDivSecByDepartment(string Department, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCostDivSecByDepartment(Department, accesstoken);
        }
        
        public System.Data.DataSet LoadCodeMapping(Lorrerex.eSolution.ePayroll.BO.CodeMapping codeMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCodeMapping(codeMapping, accesstoken);
        }
        
        public bool UpdateCodeMapping(Lorrerex.eSolution.ePayroll.BO.CodeMapping codeMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.UpdateCodeMapping(codeMapping, accesstoken);
        }
        
        public bool InsertCodeMapping(Lorrerex.eSolution.ePayroll.BO.CodeMapping codeMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.InsertCodeMapping(codeMapping, accesstoken);
        }
        
        public bool DeleteCodeMapping(Lorrerex.eSolution.ePayroll.BO.CodeMapping codeMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken) {
            return base.Channel.DeleteCodeMapping(codeMapping, accessToken);
        }
        
        public System.Data.DataSet LoadCasualBatch(Lorrerex.eSolution.ePayroll.BO.Code obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCasualBatch(obj, accesstoken);
        }
        
        public int GetBatchCount(Lorrerex.eSolution.ePayroll.BO.Code obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetBatchCount(obj, accesstoken);
        }
        
        public System.Data.DataSet LoadAllCodeByCategoryIn(Lorrerex.eSolution.ePayroll.BO.Code obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadAllCodeByCategoryIn(obj, accesstoken);
        }
        
        public System.Data.DataSet LoadCpfLevy(Lorrerex.eSolution.ePayroll.BO.Period period, string NewIC, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadCpfLevy(period, NewIC, accesstoken);
        }
        
        public System.Data.DataSet LoadDescByCategoryCode(string Code, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadDescByCategoryCode(Code, accesstoken);
        }
        
        public System.Data.DataSet GetGovernmentLeaveCodeByCategory(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.GetGovernmentLeaveCodeByCategory(accesstoken);
        }
        
        public void UpdateLeaveMapCodeWithListObj(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> listobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateLeaveMapCodeWithListObj(listobj, accesstoken);
        }
        
        public void InsertSubCode(Lorrerex.eSolution.ePayroll.BO.CodeSubBO obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.InsertSubCode(obj, accesstoken);
        }
        
        public void UpdateSubCode(Lorrerex.eSolution.ePayroll.BO.CodeSubBO obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateSubCode(obj, accesstoken);
        }
        
        public void DeleteSubCode(Lorrerex.eSolution.ePayroll.BO.CodeSubBO obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.DeleteSubCode(obj, accesstoken);
        }
        
        public System.Data.DataSet LoadSubCodeByMasterCodeAndSubCode(Lorrerex.eSolution.ePayroll.BO.CodeSubBO obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadSubCodeByMasterCodeAndSubCode(obj, accesstoken);
        }
        
        public System.Data.DataSet LoadSubCodeByMasterCode(Lorrerex.eSolution.ePayroll.BO.CodeSubBO obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadSubCodeByMasterCode(obj, accesstoken);
        }
        
        public void ActivateSubCode(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CodeSubBO> liObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.ActivateSubCode(liObj, accesstoken);
        }
        
        public System.Data.DataSet LoadSalaryScaleByCode(string Year, string SalaryCode, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadSalaryScaleByCode(Year, SalaryCode, accesstoken);
        }
        
        public System.Data.DataSet LoadSalaryScale(string Year, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadSalaryScale(Year, accesstoken);
        }
        
        public void UpdateSalaryScale(Lorrerex.eSolution.ePayroll.BO.SalaryScale obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.UpdateSalaryScale(obj, accesstoken);
        }
        
        public void InsertSalaryScale(Lorrerex.eSolution.ePayroll.BO.SalaryScale obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.InsertSalaryScale(obj, accesstoken);
        }
        
        public System.Data.DataSet LoadSalaryByRangeAndStep(string Year, string SalaryCode, string Step, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            return base.Channel.LoadSalaryByRangeAndStep(Year, SalaryCode, Step, accesstoken);
        }
        
        public void CheckForNewColumn(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken) {
            base.Channel.CheckForNewColumn(accesstoken);
        }

        public System.Data.DataSet LoadCodeForDataItem(Lorrerex.eSolution.ePayroll.BO.Category category, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            return base.Channel.LoadCodeForDataItem(category, accesstoken);
        }
        public void UpdateApyMsgbyIDForDataItem(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> codes, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken)
        {
            base.Channel.UpdateApyMsgbyIDForDataItem(codes, accesstoken);
        }
    }
}
