/*
 * Declares the WCF service contract for code lookups and maintenance. Each member marked as an
 * operation becomes a request-reply call that clients make over the binding, with arguments and
 * results serialized by the data contract serializer. Reads mostly return a DataSet, a string or a
 * List of business objects. Writes take single objects or lists and return nothing or a Boolean.
 * Every operation takes an AccessToken or AccessTokenDB as an explicit argument. The four
 * CodeMapping operations carry explicit operation names; for Insert, Update and Delete this is
 * required, because WCF will not build a contract in which two operations share a name.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
namespace EpayrollServiceLibrary
{
    /// <summary>
    /// With no access modifier the interface is internal to this assembly, and the attributes, not
    /// the C# signatures alone, define what clients see.
    /// </summary>
    [ServiceContract]
    interface ICodeBAL
    {
        #region for Items with MapCode
        [OperationContract]
        DataSet LoadDesignation(AccessToken accesstoken);
        #endregion

        #region for Code Consolidation
        [OperationContract]
        DataSet LoadCodeSetup(Category category, Period period, AccessToken accesstoken);
        #endregion

        #region "LoadDescriptionbyCodeandCategory"

        [OperationContract]
        string LoadDescriptionbyCodeandCategory(Code code, AccessToken accesstoken);

        #endregion

        #region "LoadDescriptionbySearch"

        [OperationContract]
        string LoadDescriptionbySearch(Search search, AccessToken accesstoken);

        #endregion

        #region "LoadCodeandDescriptionbyCategoryandIsActive"

        [OperationContract]
        DataSet LoadCodeandDescriptionbyCategoryandIsActive(Code code, AccessToken accesstoken);


        #endregion

        #region "PopulateWeeklyPattern"

        /// <summary>
        /// IsOneWay is not set, so this void operation is still request-reply: the client waits
        /// until the service finishes and receives any fault it raises.
        /// </summary>
        [OperationContract]
        void PopulateWeeklyPattern(AccessToken accesstoken);


        #endregion

        #region "Overwrite APY Msg"

        [OperationContract]
        DataSet LoadIDandCodeandDescriptionandApyMsgbyCategoryCode(Category category, AccessToken accesstoken);

        /// <summary>
        /// The whole list travels in one request message, so how many codes can be sent at once is
        /// limited by the binding's message size quota, not by this signature.
        /// </summary>
        [OperationContract]
        void UpdateApyMsgbyID(List<Code> codes, AccessToken accesstoken);


        #endregion

        #region "LORREVEX Code selection"

        [OperationContract]
        DataSet LoadDistinctCodeAndDescription(Code code, AccessToken accesstoken);


        #endregion

        #region "LoadTenureOfService"

        [OperationContract]
        DataSet LoadTenureOfService(AccessToken accesstoken);

        #endregion

        #region for Costcentre Mapping
        
        [OperationContract]
        DataSet LoadDepartment(AccessToken accesstoken);

        [OperationContract]
        DataSet LoadLeave(AccessToken accesstoken);

        [OperationContract]
        String GetPayGroupByCategory(Code code, AccessToken accesstoken);

        #endregion

        #region 

        [OperationContract]
        List<Code> LoadAllCodeByCategory(Code obj, AccessToken accesstoken);

        #endregion
        
        #region for Dynamic Allowance Vs Component
        [OperationContract]
        List<Code> LoadAlphaCodes(Code obj, AccessToken accesstoken);

        #endregion

        #region "Pay Group by year"

        [OperationContract]
        List<Code> LoadPayGroupMasterByYear(Period period, AccessToken accesstoken);
        #endregion

        #region "Employer CPF No."

        /// <summary>
        /// This overload keeps the wire name Insert. The CodeMapping overload below is published as
        /// InsertCodeMapping so the two do not collide.
        /// </summary>
        [OperationContract]
        void Insert(Code obj, ESetup0 objsetup, AccessToken accesstoken);

        [OperationContract]
        void Delete(Code obj, AccessToken accesstoken);

        #endregion

        #region "CODE UPDATE FUNCTIONS"
        /// <summary>
        /// This overload keeps the wire name Update and returns nothing, while the CodeMapping
        /// overload is published as UpdateCodeMapping and returns a Boolean.
        /// </summary>
        [OperationContract]
        void Update(Code obj, AccessToken accesstoken);

        [OperationContract]
        Boolean CheckIsUsedCode(Code obj, AccessToken accesstoken);
        #endregion

        #region "Load Category"

        [OperationContract]
        List<Category> LoadCategory(AccessToken accesstoken);

        #endregion

        #region "Update APY for quality"


        /// <summary>
        /// Like the other list-taking updates, the caller's whole list is serialized into a single
        /// request.
        /// </summary>
        [OperationContract]
        void UpdateWithListObj(List<Code> listobj, AccessToken accesstoken);


        #endregion
        
        #region "DynamicImport"

        [OperationContract]
        DataSet LoadDynamicImportCode(Period period, AccessToken accesstoken);

        [OperationContract]
        string LoadDynamicImportRateTypebyCode(Code code, AccessToken accesstoken);

        #endregion

        #region "FundCode Dropdown List (Cost Consolidation)"
        [OperationContract]
        List<Code> LoadFundCodeAndDescByYear(Period period, AccessToken accesstoken);
        #endregion

        #region "WorkCode Dropdown List (Cost Consolidation)"
        [OperationContract]
        List<Code> LoadWorkCodeSetupByYear(WorkCode obj, AccessToken accesstoken);

        #endregion

        #region
        [OperationContract]
        List<Code> LoadEmployerCPFNoByCountry(Country obj, AccessToken accesstoken);

        #endregion
        /// <summary>
        /// Unlike its neighbours, this operation works on CodeItem and CategoryItem objects with an
        /// AccessTokenDB and returns CodeAndDescItem objects rather than Code.
        /// </summary>
        [OperationContract]
        List<CodeAndDescItem> LoadCodeAndDescWithCategoryIn(CodeItem code, List<CategoryItem> item, AccessTokenDB accesstoken);

        #region "LoadByCategory"

        /// <summary>
        /// Dictionary values are typed as object, so each value's runtime type must be one the data
        /// contract serializer knows, such as a primitive or string. Otherwise the call fails
        /// during serialization.
        /// </summary>
        [OperationContract]
        DataSet GetByCategory(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        #endregion

        #region "FundCode Dropdown List (LORREVEX)"
        [OperationContract]
        List<Code> LoadFundCodeAndDescByYearLORREVEX(Period period, string EmpID, AccessToken accesstoken);
        #endregion

        #region
        /// <summary>
        /// This group places the token first, unlike most operations here; WCF matches parameters
        /// by name, but callers writing positional C# calls must follow this order.
        /// </summary>
        [OperationContract]
        List<OccuMap> LoadDDL(AccessToken accesstoken, string code);
        [OperationContract]
        List<OccuMap> LoadByOccupation(AccessToken accesstoken, OccuMap newObj);
        /// <summary>
        /// The list and the single OccuMap are both serialized into the same request, so one call
        /// carries both.
        /// </summary>
        [OperationContract]
        void SaveMapping(List<OccuMap> listObj, AccessToken accesstoken, OccuMap newObj);
        [OperationContract]
        DataSet LoadDistinctOccupation(WageHeader obj, AccessToken accesstoken);

        #endregion

        #region
        [OperationContract]
        DataSet LoadCodeandDescriptionbyCategoryAndMapCode(Code code, AccessToken accesstoken);
        #endregion

        #region "LoadCodeByEmptTypeAndCodeAndJobGradeDataSet"

        [OperationContract]
        DataSet LoadCodeByEmptTypeAndCodeAndJobGradeDataSet(WageHeader obj, AccessToken accesstoken);

        #endregion

        #region UpdateAllowanceCode

        [OperationContract]
        void UpdateAllowanceCode(List<Code> lstObj,AccessToken accesstoken);
        #endregion



        [OperationContract]
        DataSet LoadAllCostCtr(AccessToken accessToken);

        [OperationContract]
        DataSet GetAllCostCentreAndDesc(AccessToken accessToken);

        [OperationContract]
        DataSet LoadDepartmentMapping(Search obj, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadDepartmentMappingDropdown(AccessToken accesstoken, List<Category> lst);

        [OperationContract]
        void SaveMappingBySingaleObject(OccuMap obj, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadCostDivSecByDepartment(String Department, AccessToken accesstoken);

        #region LoadCodeMapping
        /// <summary>
        /// The CLR method is Load, but clients generated from the service metadata call
        /// LoadCodeMapping. Removing or changing Name changes the wire operation and breaks
        /// existing clients.
        /// </summary>
        [OperationContract(Name = "LoadCodeMapping")]
        DataSet Load(CodeMapping codeMapping, AccessToken accesstoken);
        #endregion

        #region UpdateCodeMapping
        /// <summary>
        /// Name is required here. Without it, this method and Update(Code, AccessToken) would both
        /// publish an operation called Update, and WCF would throw InvalidOperationException when
        /// building the contract description.
        /// </summary>
        [OperationContract(Name = "UpdateCodeMapping")]
        Boolean Update(CodeMapping codeMapping, AccessToken accesstoken);
        #endregion

        #region InsertCodeMapping
        /// <summary>
        /// The same rule applies as for UpdateCodeMapping: without Name, this would clash with
        /// Insert(Code, ESetup0, AccessToken).
        /// </summary>
        [OperationContract(Name = "InsertCodeMapping")]
        Boolean Insert(CodeMapping codeMapping, AccessToken accesstoken);
        #endregion

        #region DeleteCodeMapping
        /// <summary>
        /// The same rule applies again: without Name, this would clash with Delete(Code,
        /// AccessToken).
        /// </summary>
        [OperationContract(Name = "DeleteCodeMapping")]
        Boolean Delete(CodeMapping codeMapping, AccessToken accessToken);
        #endregion

        [OperationContract]
        DataSet LoadCasualBatch(Code obj, AccessToken accesstoken);

        [OperationContract]
        int GetBatchCount(Code obj, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadAllCodeByCategoryIn(Code obj, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadCpfLevy(Period period, string NewIC, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadDescByCategoryCode(string Code, AccessToken accesstoken);

        [OperationContract]
        DataSet GetGovernmentLeaveCodeByCategory(AccessToken accesstoken);

        [OperationContract]
        void UpdateLeaveMapCodeWithListObj(List<Code> listobj, AccessToken accesstoken);

        [OperationContract]
        void InsertSubCode(CodeSubBO obj, AccessToken accesstoken);

        [OperationContract]
        void UpdateSubCode(CodeSubBO obj, AccessToken accesstoken);

        [OperationContract]
        void DeleteSubCode(CodeSubBO obj, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadSubCodeByMasterCodeAndSubCode(CodeSubBO obj, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadSubCodeByMasterCode(CodeSubBO obj, AccessToken accesstoken);

        /// <summary>
        /// The activation list travels in one message, like the other list-based writes.
        /// </summary>
        [OperationContract]
        void ActivateSubCode(List<CodeSubBO> liObj, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadSalaryScaleByCode(string Year, string SalaryCode, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadSalaryScale(string Year, AccessToken accesstoken);

        [OperationContract]
        void UpdateSalaryScale(SalaryScale obj, AccessToken accesstoken);

        [OperationContract]
        void InsertSalaryScale(SalaryScale obj, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadSalaryByRangeAndStep(string Year, string SalaryCode, string Step, AccessToken accesstoken);

        /// <summary>
        /// It takes only the token and returns nothing, so the caller learns of failure only
        /// through a fault.
        /// </summary>
        [OperationContract]
        void CheckForNewColumn(AccessToken accesstoken);

        [OperationContract]
        DataSet LoadCodeForDataItem(Category category, AccessToken accesstoken);

        [OperationContract]
        void UpdateApyMsgbyIDForDataItem(List<Code> codes, AccessToken accesstoken);
    }
}
