namespace Lorrerex.eSolution.ePayroll.CodeService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CodeService.ICodeBAL")]
    public interface ICodeBAL
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadDesignation", ReplyAction="http://tempuri.org/ICodeBAL/LoadDesignationResponse")]
        System.Data.DataSet LoadDesignation(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadCodeSetup", ReplyAction="http://tempuri.org/ICodeBAL/LoadCodeSetupResponse")]
        System.Data.DataSet LoadCodeSetup(Lorrerex.eSolution.ePayroll.BO.Category category, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadDescriptionbyCodeandCategory", ReplyAction="http://tempuri.org/ICodeBAL/LoadDescriptionbyCodeandCategoryResponse")]
        string LoadDescriptionbyCodeandCategory(Lorrerex.eSolution.ePayroll.BO.Code code, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadDescriptionbySearch", ReplyAction="http://tempuri.org/ICodeBAL/LoadDescriptionbySearchResponse")]
        string LoadDescriptionbySearch(Lorrerex.eSolution.ePayroll.BO.Search search, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadCodeandDescriptionbyCategoryandIsActive", ReplyAction="http://tempuri.org/ICodeBAL/LoadCodeandDescriptionbyCategoryandIsActiveResponse")]
        System.Data.DataSet LoadCodeandDescriptionbyCategoryandIsActive(Lorrerex.eSolution.ePayroll.BO.Code code, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/PopulateWeeklyPattern", ReplyAction="http://tempuri.org/ICodeBAL/PopulateWeeklyPatternResponse")]
        void PopulateWeeklyPattern(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadIDandCodeandDescriptionandApyMsgbyCategoryCode", ReplyAction="http://tempuri.org/ICodeBAL/LoadIDandCodeandDescriptionandApyMsgbyCategoryCodeResponse")]
        System.Data.DataSet LoadIDandCodeandDescriptionandApyMsgbyCategoryCode(Lorrerex.eSolution.ePayroll.BO.Category category, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/UpdateApyMsgbyID", ReplyAction="http://tempuri.org/ICodeBAL/UpdateApyMsgbyIDResponse")]
        void UpdateApyMsgbyID(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> codes, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadDistinctCodeAndDescription", ReplyAction="http://tempuri.org/ICodeBAL/LoadDistinctCodeAndDescriptionResponse")]
        System.Data.DataSet LoadDistinctCodeAndDescription(Lorrerex.eSolution.ePayroll.BO.Code code, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadTenureOfService", ReplyAction="http://tempuri.org/ICodeBAL/LoadTenureOfServiceResponse")]
        System.Data.DataSet LoadTenureOfService(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadDepartment", ReplyAction="http://tempuri.org/ICodeBAL/LoadDepartmentResponse")]
        System.Data.DataSet LoadDepartment(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadLeave", ReplyAction="http://tempuri.org/ICodeBAL/LoadLeaveResponse")]
        System.Data.DataSet LoadLeave(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/GetPayGroupByCategory", ReplyAction="http://tempuri.org/ICodeBAL/GetPayGroupByCategoryResponse")]
        string GetPayGroupByCategory(Lorrerex.eSolution.ePayroll.BO.Code code, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadAllCodeByCategory", ReplyAction="http://tempuri.org/ICodeBAL/LoadAllCodeByCategoryResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> LoadAllCodeByCategory(Lorrerex.eSolution.ePayroll.BO.Code obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadAlphaCodes", ReplyAction="http://tempuri.org/ICodeBAL/LoadAlphaCodesResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> LoadAlphaCodes(Lorrerex.eSolution.ePayroll.BO.Code obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadPayGroupMasterByYear", ReplyAction="http://tempuri.org/ICodeBAL/LoadPayGroupMasterByYearResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> LoadPayGroupMasterByYear(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/Insert", ReplyAction="http://tempuri.org/ICodeBAL/InsertResponse")]
        void Insert(Lorrerex.eSolution.ePayroll.BO.Code obj, Lorrerex.eSolution.ePayroll.BO.ESetup0 objsetup, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/Delete", ReplyAction="http://tempuri.org/ICodeBAL/DeleteResponse")]
        void Delete(Lorrerex.eSolution.ePayroll.BO.Code obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/Update", ReplyAction="http://tempuri.org/ICodeBAL/UpdateResponse")]
        void Update(Lorrerex.eSolution.ePayroll.BO.Code obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/CheckIsUsedCode", ReplyAction="http://tempuri.org/ICodeBAL/CheckIsUsedCodeResponse")]
        bool CheckIsUsedCode(Lorrerex.eSolution.ePayroll.BO.Code obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadCategory", ReplyAction="http://tempuri.org/ICodeBAL/LoadCategoryResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Category> LoadCategory(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/UpdateWithListObj", ReplyAction="http://tempuri.org/ICodeBAL/UpdateWithListObjResponse")]
        void UpdateWithListObj(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> listobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadDynamicImportCode", ReplyAction="http://tempuri.org/ICodeBAL/LoadDynamicImportCodeResponse")]
        System.Data.DataSet LoadDynamicImportCode(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadDynamicImportRateTypebyCode", ReplyAction="http://tempuri.org/ICodeBAL/LoadDynamicImportRateTypebyCodeResponse")]
        string LoadDynamicImportRateTypebyCode(Lorrerex.eSolution.ePayroll.BO.Code code, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadFundCodeAndDescByYear", ReplyAction="http://tempuri.org/ICodeBAL/LoadFundCodeAndDescByYearResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> LoadFundCodeAndDescByYear(Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadWorkCodeSetupByYear", ReplyAction="http://tempuri.org/ICodeBAL/LoadWorkCodeSetupByYearResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> LoadWorkCodeSetupByYear(Lorrerex.eSolution.ePayroll.BO.WorkCode obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadEmployerCPFNoByCountry", ReplyAction="http://tempuri.org/ICodeBAL/LoadEmployerCPFNoByCountryResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> LoadEmployerCPFNoByCountry(Lorrerex.eSolution.ePayroll.BO.Country obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadCodeAndDescWithCategoryIn", ReplyAction="http://tempuri.org/ICodeBAL/LoadCodeAndDescWithCategoryInResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CodeAndDescItem> LoadCodeAndDescWithCategoryIn(Lorrerex.eSolution.ePayroll.BO.CodeItem code, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CategoryItem> item, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/GetByCategory", ReplyAction="http://tempuri.org/ICodeBAL/GetByCategoryResponse")]
        System.Data.DataSet GetByCategory(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadFundCodeAndDescByYearLORREVEX", ReplyAction="http://tempuri.org/ICodeBAL/LoadFundCodeAndDescByYearLORREVEXResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> LoadFundCodeAndDescByYearLORREVEX(Lorrerex.eSolution.ePayroll.BO.Period period, string EmpID, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadDDL", ReplyAction="http://tempuri.org/ICodeBAL/LoadDDLResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.OccuMap> LoadDDL(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, string code);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadByOccupation", ReplyAction="http://tempuri.org/ICodeBAL/LoadByOccupationResponse")]
        System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.OccuMap> LoadByOccupation(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.OccuMap newObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/SaveMapping", ReplyAction="http://tempuri.org/ICodeBAL/SaveMappingResponse")]
        void SaveMapping(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.OccuMap> listObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.OccuMap newObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadDistinctOccupation", ReplyAction="http://tempuri.org/ICodeBAL/LoadDistinctOccupationResponse")]
        System.Data.DataSet LoadDistinctOccupation(Lorrerex.eSolution.ePayroll.BO.WageHeader obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadCodeandDescriptionbyCategoryAndMapCode", ReplyAction="http://tempuri.org/ICodeBAL/LoadCodeandDescriptionbyCategoryAndMapCodeResponse")]
        System.Data.DataSet LoadCodeandDescriptionbyCategoryAndMapCode(Lorrerex.eSolution.ePayroll.BO.Code code, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadCodeByEmptTypeAndCodeAndJobGradeDataSet", ReplyAction="http://tempuri.org/ICodeBAL/LoadCodeByEmptTypeAndCodeAndJobGradeDataSetResponse")]
        System.Data.DataSet LoadCodeByEmptTypeAndCodeAndJobGradeDataSet(Lorrerex.eSolution.ePayroll.BO.WageHeader obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/UpdateAllowanceCode", ReplyAction="http://tempuri.org/ICodeBAL/UpdateAllowanceCodeResponse")]
        void UpdateAllowanceCode(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> lstObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadAllCostCtr", ReplyAction="http://tempuri.org/ICodeBAL/LoadAllCostCtrResponse")]
        System.Data.DataSet LoadAllCostCtr(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/GetAllCostCentreAndDesc", ReplyAction="http://tempuri.org/ICodeBAL/GetAllCostCentreAndDescResponse")]
        System.Data.DataSet GetAllCostCentreAndDesc(Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadDepartmentMapping", ReplyAction="http://tempuri.org/ICodeBAL/LoadDepartmentMappingResponse")]
        System.Data.DataSet LoadDepartmentMapping(Lorrerex.eSolution.ePayroll.BO.Search obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadDepartmentMappingDropdown", ReplyAction="http://tempuri.org/ICodeBAL/LoadDepartmentMappingDropdownResponse")]
        System.Data.DataSet LoadDepartmentMappingDropdown(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Category> lst);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/SaveMappingBySingaleObject", ReplyAction="http://tempuri.org/ICodeBAL/SaveMappingBySingaleObjectResponse")]
        void SaveMappingBySingaleObject(Lorrerex.eSolution.ePayroll.BO.OccuMap obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadCostDivSecByDepartment", ReplyAction="http://tempuri.org/ICodeBAL/LoadCostDivSecByDepartmentResponse")]
        System.Data.DataSet LoadCostDivSecByDepartment(string Department, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadCodeMapping", ReplyAction="http://tempuri.org/ICodeBAL/LoadCodeMappingResponse")]
        System.Data.DataSet LoadCodeMapping(Lorrerex.eSolution.ePayroll.BO.CodeMapping codeMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/UpdateCodeMapping", ReplyAction="http://tempuri.org/ICodeBAL/UpdateCodeMappingResponse")]
        bool UpdateCodeMapping(Lorrerex.eSolution.ePayroll.BO.CodeMapping codeMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/InsertCodeMapping", ReplyAction="http://tempuri.org/ICodeBAL/InsertCodeMappingResponse")]
        bool InsertCodeMapping(Lorrerex.eSolution.ePayroll.BO.CodeMapping codeMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/DeleteCodeMapping", ReplyAction="http://tempuri.org/ICodeBAL/DeleteCodeMappingResponse")]
        bool DeleteCodeMapping(Lorrerex.eSolution.ePayroll.BO.CodeMapping codeMapping, Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadCasualBatch", ReplyAction="http://tempuri.org/ICodeBAL/LoadCasualBatchResponse")]
        System.Data.DataSet LoadCasualBatch(Lorrerex.eSolution.ePayroll.BO.Code obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/GetBatchCount", ReplyAction="http://tempuri.org/ICodeBAL/GetBatchCountResponse")]
        int GetBatchCount(Lorrerex.eSolution.ePayroll.BO.Code obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadAllCodeByCategoryIn", ReplyAction="http://tempuri.org/ICodeBAL/LoadAllCodeByCategoryInResponse")]
        System.Data.DataSet LoadAllCodeByCategoryIn(Lorrerex.eSolution.ePayroll.BO.Code obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadCpfLevy", ReplyAction="http://tempuri.org/ICodeBAL/LoadCpfLevyResponse")]
        System.Data.DataSet LoadCpfLevy(Lorrerex.eSolution.ePayroll.BO.Period period, string NewIC, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadDescByCategoryCode", ReplyAction="http://tempuri.org/ICodeBAL/LoadDescByCategoryCodeResponse")]
        System.Data.DataSet LoadDescByCategoryCode(string Code, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/GetGovernmentLeaveCodeByCategory", ReplyAction="http://tempuri.org/ICodeBAL/GetGovernmentLeaveCodeByCategoryResponse")]
        System.Data.DataSet GetGovernmentLeaveCodeByCategory(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/UpdateLeaveMapCodeWithListObj", ReplyAction="http://tempuri.org/ICodeBAL/UpdateLeaveMapCodeWithListObjResponse")]
        void UpdateLeaveMapCodeWithListObj(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> listobj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/InsertSubCode", ReplyAction="http://tempuri.org/ICodeBAL/InsertSubCodeResponse")]
        void InsertSubCode(Lorrerex.eSolution.ePayroll.BO.CodeSubBO obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/UpdateSubCode", ReplyAction="http://tempuri.org/ICodeBAL/UpdateSubCodeResponse")]
        void UpdateSubCode(Lorrerex.eSolution.ePayroll.BO.CodeSubBO obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/DeleteSubCode", ReplyAction="http://tempuri.org/ICodeBAL/DeleteSubCodeResponse")]
        void DeleteSubCode(Lorrerex.eSolution.ePayroll.BO.CodeSubBO obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadSubCodeByMasterCodeAndSubCode", ReplyAction="http://tempuri.org/ICodeBAL/LoadSubCodeByMasterCodeAndSubCodeResponse")]
        System.Data.DataSet LoadSubCodeByMasterCodeAndSubCode(Lorrerex.eSolution.ePayroll.BO.CodeSubBO obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadSubCodeByMasterCode", ReplyAction="http://tempuri.org/ICodeBAL/LoadSubCodeByMasterCodeResponse")]
        System.Data.DataSet LoadSubCodeByMasterCode(Lorrerex.eSolution.ePayroll.BO.CodeSubBO obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/ActivateSubCode", ReplyAction="http://tempuri.org/ICodeBAL/ActivateSubCodeResponse")]
        void ActivateSubCode(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.CodeSubBO> liObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadSalaryScaleByCode", ReplyAction="http://tempuri.org/ICodeBAL/LoadSalaryScaleByCodeResponse")]
        System.Data.DataSet LoadSalaryScaleByCode(string Year, string SalaryCode, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadSalaryScale", ReplyAction="http://tempuri.org/ICodeBAL/LoadSalaryScaleResponse")]
        System.Data.DataSet LoadSalaryScale(string Year, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/UpdateSalaryScale", ReplyAction="http://tempuri.org/ICodeBAL/UpdateSalaryScaleResponse")]
        void UpdateSalaryScale(Lorrerex.eSolution.ePayroll.BO.SalaryScale obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/InsertSalaryScale", ReplyAction="http://tempuri.org/ICodeBAL/InsertSalaryScaleResponse")]
        void InsertSalaryScale(Lorrerex.eSolution.ePayroll.BO.SalaryScale obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadSalaryByRangeAndStep", ReplyAction="http://tempuri.org/ICodeBAL/LoadSalaryByRangeAndStepResponse")]
        System.Data.DataSet LoadSalaryByRangeAndStep(string Year, string SalaryCode, string Step, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/CheckForNewColumn", ReplyAction="http://tempuri.org/ICodeBAL/CheckForNewColumnResponse")]
        void CheckForNewColumn(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/LoadCodeForDataItem", ReplyAction="http://tempuri.org/ICodeBAL/LoadCodeForDataItemResponse")]
        System.Data.DataSet LoadCodeForDataItem(Lorrerex.eSolution.ePayroll.BO.Category category, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ICodeBAL/UpdateApyMsgbyIDForDataItem", ReplyAction="http://tempuri.org/ICodeBAL/UpdateApyMsgbyIDForDataItemResponse")]
        void UpdateApyMsgbyIDForDataItem(System.Collections.Generic.List<Lorrerex.eSolution.ePayroll.BO.Code> codes, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
    }
}
