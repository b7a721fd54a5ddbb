/*
 * Declares the WCF service contract for this service library. Each member is exposed as a
 * request-reply operation, so a client proxy blocks until the host returns and any unhandled
 * exception reaches the client as a fault. Arguments and results are serialized, so edits a
 * service makes to an ordinary parameter object never reach the caller; only return values and ref
 * parameters come back in the reply. Operations are split by credential type: most take
 * AccessToken and a later group takes AccessTokenDB. Callers must pass the type each signature
 * names. The contract holds no state and imposes no call order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using System.Text;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
   
    /// <summary>
    /// The interface has no access modifier, so it is internal and only code in this assembly can
    /// name it directly. Operation names in a WCF contract must be unique. A new member therefore
    /// needs a name not used above, or an explicit Name on its OperationContract, because C#
    /// overloads alone would clash.
    /// </summary>
    [ServiceContract]
    interface IEmployeeBAL
    {
        /// <summary>
        /// A plain Boolean reply gives only pass or fail. If the implementation throws, the client
        /// gets a fault instead of false.
        /// </summary>
        [OperationContract]
        Boolean VerifySQL(Query query, AccessToken AccessObj);

        /// <summary>
        /// Values in a Dictionary&lt;string, Object&gt; are serialized as object. Primitive values
        /// go through as they are, but any other runtime type must be known to the serializer or
        /// the call fails when the message is built.
        /// </summary>
        [OperationContract]
        void UpdateEmployerCpfRefbyCompany(Company company, AccessToken accesstoken,
          System.Collections.Generic.Dictionary<string, Object> paramEmpPayItemMy);

        [OperationContract]
        DataSet LoadEmployeeNoandCompanyCodebyQuery(Query query, AccessToken accesstoken);

        /// <summary>
        /// Many report operations take both a single Period and a List&lt;Period&gt;. The contract
        /// does not relate them, so how they combine is left to the implementation.
        /// </summary>
        [OperationContract]
        DataSet OpenTablePaymentProfile(Query query, Cycle cycle, List<Period> periodlst,
            List<PayGroup> paygrouplst, List<Employee> employeelst, Period period, ReportUtility reportUtil, AccessToken accesstoken);

         [OperationContract]
        DataSet LoadEmployeeCodeAndNamebyQueryandYear(Query query, Period period, AccessToken accesstoken);

        [OperationContract]
        DataSet GetEmp_By_Comp_Query_Year(Query query, Period period, AccessToken accesstoken);

         [OperationContract]
        DataSet LoadResignEmployeeCodeAndNamebyQueryandYear(Query query, Period period, AccessToken accesstoken);

         /// <summary>
         /// Despite the parameter name, the list is typed List&lt;Category&gt;, so callers must
         /// build Category items rather than employee objects.
         /// </summary>
         [OperationContract]
        DataSet LoadCodeAndNameandDepartmentandICandCategoryandNewSalaryandPayTypeandAgeandHiredDateandTerminationDatebyEmployeeNosandQueryandYear(List<Category> employees, Query query, Period period, AccessToken accesstoken);

         [OperationContract]
        DataSet LoadQuickEmpOrderType(AccessToken accesstoken);

         [OperationContract]
        DataSet LoadDateType(AccessToken accesstoken);

         [OperationContract]
        DataSet LoadFieldandDateFieldbyCompanyandDateRangeandQuery(List<Code> codes, Company company, Search search,
              DateRange daterange, Query query, AccessToken accesstoken);

         [OperationContract]
        DataSet OpenStaffMovement(Company company, ReportUtility reportutil, Query query, Period period,
            List<Period> periodlist, AccessToken accesstoken);

         /// <summary>
         /// The default for showAllCode is bound by the C# compiler of a caller that references
         /// this interface directly. Callers that pass false and callers that omit the argument
         /// behave the same.
         /// </summary>
         [OperationContract]
        List<EmpNoAndEmpName> GetAllEmployeeByCodeForAddHoqQUery(Category category,
           Company company, Period period, Query query, AccessToken accesstoken,bool showAllCode=false);
      
        [OperationContract]
        List<EmpNoAndEmpName> GetAllEmployeeForAddHoqQuery(Company company, Period period, Query query, AccessToken accesstoken);

         /// <summary>
         /// Unlike its neighbours, this operation takes no credential. Any token needed to build
         /// the returned string must already be carried by the Query or Code arguments.
         /// </summary>
         [OperationContract]
        string GetSubQueryByCategoryAndColumnName(Category category, Query query, List<Code> listcode);

         /// <summary>
         /// Returns an int, which the contract does not interpret. Callers must learn from the
         /// implementation whether it is a row count or a status.
         /// </summary>
         [OperationContract]
        int UpdateEpassbyCodeList(List<EmpNoAndEmpName> employees, Period obj, AccessToken accesstoken);

         [OperationContract]
        DataSet LoadCodeAndNameAndEPassbyCode(List<ReportUtility> reportutillist, AccessToken accesstoken);

         [OperationContract]
        int ReleaseLock(List<EmpNoAndEmpName> employees, Period obj, AccessToken accesstoken);

         [OperationContract]
        DataSet LoadCodeAndNameAndEPassEmailbyCode(List<EmpNoAndEmpName> employee, AccessToken accesstoken);

         [OperationContract]
        DataSet LoadEmployeeCodeAndNameSNRObyQueryandYear(Query query, Period period, AccessToken accesstoken);

        [OperationContract]
        string LoadPayGroupByEmployee(Employee employee, AccessToken accesstoken);

         /// <summary>
         /// The Employee is a ref parameter. WCF sends it in the request and deserializes the
         /// service's version into the caller's variable on reply, so the caller's reference is
         /// replaced, not mutated in place.
         /// </summary>
         [OperationContract]
        DataSet LoadTop1EmployeeCodeAndNameSNRObyQueryandYear(ref Employee employee, Query query, AccessToken accesstoken);

         /// <summary>
         /// The employee data comes back only through the ref parameter. The int return is a
         /// separate value whose meaning the contract does not fix.
         /// </summary>
         [OperationContract]
        int LoadEmployeeByEmpNo(ref Employee employee, AccessToken accesstoken);

         [OperationContract]
        DataSet CheckDuplicateEmpNo(Employee employee, AccessToken accesstoken);

         [OperationContract]
        DataSet CheckDuplicateNric(Employee employee, AccessToken accesstoken);

         /// <summary>
         /// This operation returns nothing, so its only output is the Query passed by ref. A caller
         /// that ignores the updated Query gets no effect from the call.
         /// </summary>
         [OperationContract]
        void CheckIsEmployeeHideWage(Employee employee, ref Query query, AccessToken accesstoken);

         [OperationContract]
        int InsertEmployee(Employee employee, AccessToken accesstoken);

         [OperationContract]
        int GenerateEmployeeCalendar(Employee employee, AccessToken accesstoken);

         /// <summary>
         /// A DataTable sent over WCF needs its TableName set, or serialization of the reply fails.
         /// A DataSet wraps its tables and avoids that requirement.
         /// </summary>
         [OperationContract]
        DataTable LoadTablesAndColumns(AccessToken accesstoken);

         [OperationContract]
        int DeleteEmployee(Employee employee, AccessToken accesstoken);

         [OperationContract]
        DataSet LoadTableAndColumnsForChangeEmployeeID(AccessToken accesstoken);

         [OperationContract]
        int ChangeEmployeeID(Employee employee, AccessToken accesstoken);

         [OperationContract]
        int UpdateEmployee(Employee employee, AccessToken accesstoken);

         [OperationContract]
        void UpdateEmployeeAge(Employee employee, AccessToken accesstoken);

         /// <summary>
         /// The double return cannot be null, so a missing date of birth cannot be reported as an
         /// absent value through this signature.
         /// </summary>
         [OperationContract]
        double GetAgeByDOB(Employee employee, AccessToken accesstoken);

         [OperationContract]
        void GenerateEmpServe(Employee employee, AccessToken accesstoken);

         [OperationContract]
        void UpdateSetupTable(Employee employee, AccessToken accesstoken);

         [OperationContract]
        DataSet LoadData_NPL_Shift_OT_Absent(Period period, Cycle cycle, ReportUtility reportUtil,
            List<Period> periodlst, List<Employee> emplst, Query query, AccessToken accesstoken);

         [OperationContract]
        DataSet GetCPFMaxSummaryReport(Period period, ReportUtility reportutil, Query query,
            List<Employee> emplst, List<Period> periodlst, AccessToken accesstoken);

         [OperationContract]
        DataSet GetCPFMaxDetailReport(Period period, Cycle cycle, ReportUtility reportutil, Query query, List<Employee> emplst,
            List<Period> periodlst, AccessToken accesstoken);

         /// <summary>
         /// This takes an Employee by value but the Query by ref. Changes to the employee object
         /// stay on the service side, while the Query comes back to the caller.
         /// </summary>
         [OperationContract]
        DataSet LoadCareerDataFromEmpPros(Employee empno, ref Query query, AccessToken accesstoken);

         /// <summary>
         /// The result arrives only through the ref EmployeeProgression. The Profile argument is
         /// input only.
         /// </summary>
         [OperationContract]
        void LoadCareerByAutoID(ref EmployeeProgression emppros, Profile profile, AccessToken accesstoken);

         [OperationContract]
        string GetCPFReferenceByCompanyCountry(Company company, AccessToken accesstoken);

         /// <summary>
         /// The Employee comes back by ref, while OldObj is sent one way. Any change the service
         /// makes to OldObj is lost.
         /// </summary>
         [OperationContract]
        void UpdateCareer(ref Employee empobj, EmployeeProgression OldObj, AccessToken accesstoken);

         [OperationContract]
        void InsertCareer(ref Employee empobj, AccessToken accesstoken);

         /// <summary>
         /// DateTime is a non-nullable value type, so this always returns a date. A caller cannot
         /// tell "not found" apart from a real date through the type alone.
         /// </summary>
         [OperationContract]
        DateTime GetEmployeeDOBByEmpNo(Employee empobj, AccessToken accesstoken);

         /// <summary>
         /// This takes a raw string key and AccessTokenDB, while its neighbours take objects and
         /// AccessToken. Callers must hold the DB-style token to use it.
         /// </summary>
         [OperationContract]
        string GetEmployeeNameByEmpNo(string empno, AccessTokenDB accesstoken);

         [OperationContract]
        DataSet ValidSalaryRange(string SalaryRange, WageHeader obj, AccessToken accesstoken);

         [OperationContract]
        string IsAlreadyProcess(Employee empobj, AccessToken accesstoken);

         /// <summary>
         /// Both arguments are passed by value, so the loaded settings are available only through
         /// the returned Mvc object.
         /// </summary>
         [OperationContract]
        Mvc LoadDefaultMVCSetting(Employee employee, CompanyCountry ccobj, AccessToken accesstoken);

         [OperationContract]
        void DeleteEmpPors(Employee empobj, AccessToken accesstoken);

         [OperationContract]
        List<Bank> LoadAllEmployeeBank(Employee employee, CompanyCountry ccobj, AccessToken accesstoken);

         [OperationContract]
        string GetDefaultCurrencyCode(Employee employee, AccessToken accesstoken);
         /// <summary>
         /// Returns an Employee instead of a flag. Duplicate information has to be read from the
         /// returned object's fields.
         /// </summary>
         [OperationContract]
        Employee CheckDuplicateAcc(Employee employee, AccessToken accesstoken);

         [OperationContract]
        void SaveEmpBank(Employee empobj, AccessToken accesstoken);

         [OperationContract]
        Bank LoadAllEmployeeBankByTransID(Employee employee, AccessToken accesstoken);

         [OperationContract]
        void DeleteEmpBank(Employee empobj, AccessToken accesstoken);

         [OperationContract]
        void UpdateEmpBankGrid(Employee empobj, AccessToken accesstoken);

         [OperationContract]
        List<Employment> LoadAllEmployment(Employee employee, AccessToken accesstoken);

         [OperationContract]
        void DeleteEmploymentByID(Employee empobj, AccessToken accesstoken);

         /// <summary>
         /// The pair of new object (inside empobj) and oldObj lets the implementation compare
         /// before and after values. Both travel one way.
         /// </summary>
         [OperationContract]
        void SaveEmployment(Employee empobj, Employment oldObj, AccessToken accesstoken);

         [OperationContract]
        DateTime GetRetirementDate(Employee empobj, AccessToken accesstoken);

         [OperationContract]
        void SaveAddress(Employee obj, Address oldObj, AccessToken accesstoken);

         [OperationContract]
        Address LoadAddressByEmpNoAndType(Employee obj, AccessToken accesstoken);

         [OperationContract]
        List<Address> LoadAddressByEmpNo(Employee obj, AccessToken accesstoken);

         /// <summary>
         /// Report operations like this take many list filters in one message. Large lists increase
         /// message size and can exceed the binding's receive limits.
         /// </summary>
         [OperationContract]
        DataSet GetYTDReport(Company company, Period period, Cycle cycle, ReportUtility reportUtil, Query query,
            List<Period> periodlst, List<Employee> emplst, List<CostCentre> cstlst, AccessToken accesstoken);

         [OperationContract]
        DataSet GetPayrollLandScapeReport(Period period, Company company, Cycle cycle, ReportUtility reportUtil, List<Period> periodlst,
            List<Department> deplst, List<Employee> emplst, List<CostCentre> cstlst, Query query, AccessToken accesstoken);

         [OperationContract]
        DataSet GetPayrollPortraitReport(Period period, Cycle cycle, ReportUtility reportUtil, List<Period> periodlst,
            List<Department> deplst, List<Employee> emplst, List<CostCentre> cstlst, Query query, AccessToken accesstoken);

         [OperationContract]
        DataSet GetCostCenterReport(Period period, Cycle cycle, ReportUtility reportUtil, List<Period> periodlst,
            List<Department> deplst, List<Employee> emplst, List<CostCentre> cstlst, Query query, AccessToken accesstoken);

         [OperationContract]
        List<EmpNoAndEmpName> LoadEmployeeForDropdownList(Query query, Period period, AccessToken accesstoken);

         [OperationContract]
        double GetLatestSalaryByEmpNo(Employee obj, AccessToken accesstoken);

         [OperationContract]
        Employee LoadEmpMiscByEmpNo(Employee obj, AccessToken accesstoken);

         /// <summary>
         /// Both Employee arguments are sent one way, and the result is void. A caller needing the
         /// saved state must reload it with another operation.
         /// </summary>
         [OperationContract]
        void SaveEmpMisc(Employee obj, Employee oldobj, AccessToken accesstoken);

         [OperationContract]
        List<LeaveBenefitScheme> LoadEmpLeaveAndBenefitByEmpNo(LeaveBenefitScheme obj, AccessToken accesstoken);

         [OperationContract]
        void SaveLeaveBenefit(LeaveBenefitScheme obj, LeaveBenefitScheme oldobj, AccessToken accesstoken);

         [OperationContract]
        void DeleteLeaveBenefit(LeaveBenefitScheme obj, AccessToken accesstoken);

         [OperationContract]
        void ReUpdateLeaveBenefit(LeaveBenefitScheme obj, AccessToken accesstoken);

         [OperationContract]
        List<Calendar> LoadEmployeeCalendar(Employee obj, AccessToken accesstoken);

         [OperationContract]
        void ChangeEmployeePayGroup(Employee obj, PayGroup oldpg, AccessToken accesstoken);

         [OperationContract]
        void ChangeWeeklySetting(Employee obj, List<PayGroup> listPg, AccessToken accesstoken);

         [OperationContract]
        void ChangeCalendarSetting(List<Calendar> listcld, AccessToken accesstoken);

         /// <summary>
         /// A List&lt;FreeField&gt; is both sent and returned. The returned list is a new
         /// deserialized copy, not the caller's instance, so callers must use the return value.
         /// </summary>
         [OperationContract]
        List<FreeField> LoadFreeField(List<FreeField> obj, bool IsMax, AccessToken Token);

         [OperationContract]
        EmployeeMisc LoadFreeFieldMiscData(Employee obj, AccessToken accesstoken);

         [OperationContract]
        List<EmpFreeField> LoadEmpFreeField(Employee obj, AccessToken accesstoken);

         [OperationContract]
        void SaveFreeField(List<FreeField> listObj, EmployeeMisc empmisObj, AccessToken accesstoken);

         /// <summary>
         /// Period and cycle are passed as plain strings here, whereas most operations use Period
         /// objects. The format expected is set by the implementation.
         /// </summary>
         [OperationContract]
        void SaveEmpFreeField(List<EmpFreeField> listEmpFf, string _period, string _cycle, AccessToken accesstoken);

         [OperationContract]
        Employee GetEmployeeInformation(Employee obj, AccessToken accesstoken);

         [OperationContract]
        List<Employee> LoadTerminationRecordByEmpNo(Employee obj, AccessToken accesstoken);

         [OperationContract]
        void SaveTerminationRecord(Employee obj, AccessToken accesstoken);

         [OperationContract]
        void DeleteTerminatedRecord(Employee obj, AccessToken accesstoken);

         [OperationContract]
        Employee GetEPayrollData(Employee obj, AccessToken accesstoken);

         [OperationContract]
        void SaveEPayrollData(Employee obj, Employee oldobj,AccessToken accesstoken);

         [OperationContract]
        Employee GetEmployeeSemiMonthPayInfo(Employee obj, AccessToken accessToken);

         [OperationContract]
        Employee GetStatutoryRequirement(Employee obj, AccessToken accesstoken);

         [OperationContract]
        void SaveEStatutoryRequirement(Employee obj, Employee oldobj, AccessToken accesstoken);

         [OperationContract]
        DataSet LoadEmployeeInfowithFamilybyEmployeeNoandQueryandPeriod(Employee employee, Query query, Period period, AccessToken accesstoken);

         [OperationContract]
        DataSet LoadManPowerbyQueryandPeriod(Query query, Period period, AccessToken accesstoken);

         [OperationContract]
        DataSet LoadManPowerExitbyDepartmentandQueryandPeriod(Department department, Query query, Period period, AccessToken accesstoken);

         [OperationContract]
        DataSet LoadPermanentEmployeeChangesbyQueryandPeriod(Query query, Period period, AccessToken accesstoken);

         [OperationContract]
        DataSet LoadCutEvidencebyEmployeeandQueryandPeriod(Employee employee, Query query, Period period, AccessToken accesstoken);

         [OperationContract]
        DataSet LoadCutEvidencebyQueryandPeriod(Query query, Period period, AccessToken accesstoken);

         [OperationContract]
        DataSet LoadWagesbyQueryandPeriod(Query query, Period period, AccessToken accesstoken);

         [OperationContract]
        DataSet LoadWagesandBackPaybyDepartmentandQueryandPeriod(Department department, Query query, Period period, AccessToken accesstoken);

         [OperationContract]
        DataSet LoadTaxAmountbyQueryandPeriod(Query query, Period period, AccessToken accesstoken);

         [OperationContract]
        List<EmployeeGroup> LoadGrossWageandIncobyandQueryandPeriod(Query query, Period period, AccessToken accesstoken);

         /// <summary>
         /// Returns a single HeadCount object instead of a DataSet, so the caller reads typed
         /// fields directly.
         /// </summary>
         [OperationContract]
        HeadCount LoadHeadCountbyQueryandPeriod(Query query, Period period, Company company, AccessToken accesstoken);

         [OperationContract]
        DataSet LoadEmpAllownce(Employee obj, AccessToken accesstoken);

         [OperationContract]
        void SaveEmpAllowance(Employee obj, AccessToken accesstoken);

         [OperationContract]
        void DeleteEmpAllowance(Employee obj, AccessToken accesstoken);

         [OperationContract]
        void SaveStopPayment(Employee obj,Employee oldobj, AccessToken accesstoken);

         [OperationContract]
        Employee LoadStopPayment(Employee obj, AccessToken accesstoken);

         [OperationContract]
        void RemoveEmpPhoto(Employee obj, AccessToken accesstoken);

         /// <summary>
         /// The returned list is a fresh copy built from the reply. Callers should replace their
         /// list rather than expect the input list to change.
         /// </summary>
         [OperationContract]
        List<EmailPayslip> GetTpayslip(List<EmailPayslip> listObj, AccessToken accesstoken);

         [OperationContract]
        void CopyEmployeeByEmpNo(Employee obj, AccessToken accesstoken);

         /// <summary>
         /// Type is a free string and groupby and filterby are both Category. Argument order
         /// matters because the two Category parameters share a type.
         /// </summary>
         [OperationContract]
        DataSet GetAllEmployeeForEmailPayslip(string Type, Category groupby, Category filterby, Company company, Period period, Query query, AccessToken accesstoken);

         [OperationContract]
        List<CodeAndDesc> GetAllEmployeeNoAndName(Period period, Query query, AccessToken accesstoken);

         [OperationContract]
        List<CodeAndDesc> GetAllPayGroup(Period period, Query query, AccessToken accesstoken);
         [OperationContract]
        List<CodeAndDesc> GetAllCompanyCode(Period period, Query query, AccessToken accesstoken);

       

         [OperationContract]
        List<CodeAndDesc> GetAllFundLevy(Period period, Query query, AccessToken accesstoken);
      

         /// <summary>
         /// The int return cannot be null; a zero count and an empty result look the same to the
         /// caller.
         /// </summary>
         [OperationContract]
        int GetEmpCountForAdHodQuery(Company company, Period period, Query query, AccessToken accesstoken);

      
         [OperationContract]
        void UpdateEmployerBankByEmpNo(EmployerBankSetup obj, AccessToken accesstoken);

         [OperationContract]
        DataSet GetEmployerBankCodeByEmpNo(EmployerBankSetup obj, AccessToken accesstoken);

         [OperationContract]
        void UpdateAutoPromptIsShowAgain(UserSetupBO obj, AccessToken accesstoken);

         [OperationContract]
        void SaveNewAddress(List<Address> listObj, AccessToken accesstoken);

         [OperationContract]
        void LoadCareerLatestAndInsertResignRecord(Employee obj, AccessToken accesstoken);


          /// <summary>
          /// From here, a group of operations takes AccessTokenDB instead of AccessToken. Callers
          /// of these members need the DB token type.
          /// </summary>
          [OperationContract]
        EmployeeItem LoadEmployeeByEmpNoDB(string EmpNo, AccessTokenDB accesstoken);

          [OperationContract]
          void InsertEmployeeDB(EmployeeInserItem emsObj, AccessTokenDB accesstoken);

          [OperationContract]
          List<EmployeeAutoComplete> LoadEmployeeForAutoComplete(EmployeeSearchParam obj, AccessTokenDB accesstoken);

          [OperationContract]
          void UpdateEmployeeDB(EmployeeInserItem eobj, AccessTokenDB accesstoken);

          [OperationContract]
          void DeleteEmployeeDB(EmployeeQueryItem obj, AccessTokenDB accesstoken);

          [OperationContract]
          void AutoPromptIsShowAgainDB(UserSetupBO obj, AccessTokenDB accesstoken);

          [OperationContract]
          void DeletePhotoDB(EmployeeQueryItem obj, AccessTokenDB accesstoken);

          [OperationContract]
          EmployeeInfo CheckDuplicateEmpNoDB(EmployeeQueryItem obj, AccessTokenDB accesstoken);

          [OperationContract]
          EmployeeInfo CheckDuplicateNricDB(EmployeeQueryItem obj, AccessTokenDB accesstoken);

          [OperationContract]
          List<EmpNoAndEmpName> LoadEmployeeNoAndNameWithQuery(EmployeeSearchParam obj, AccessTokenDB accesstoken);

           /// <summary>
           /// Two separate dictionaries are sent in one message. Each must use value types the
           /// serializer can handle, as with every object-valued dictionary in this contract.
           /// </summary>
           [OperationContract]
          void StatutorySave(System.Collections.Generic.Dictionary<string, Object> param, System.Collections.Generic.Dictionary<string, Object> paramEE, AccessTokenDB accessTokenDB);

          [OperationContract]
          DataSet GetEmpByEmpNo(System.Collections.Generic.Dictionary<string, Object> param, AccessTokenDB accessTokenDB);

           [OperationContract]
          DateTime GetPayGroupEndDate(Employee obj, AccessToken accesstoken);

        /// <summary>
        /// The new number is delivered only through the ref string. A caller that passes a variable
        /// and reads it after the call gets the service's value.
        /// </summary>
        [OperationContract]
         void InsertEmployeeAndReturnNo(Employee employee, ref string EmpNo, AccessToken accesstoken);

        /// <summary>
        /// Every ref parameter is sent in the request and returned in the reply, so callers must
        /// initialise each one before the call. The AccessToken sits in the middle of the list, so
        /// positional callers must keep this exact order.
        /// </summary>
        [OperationContract]
         void IsBlackList(String NRIC, string LoginPeriod, ref string sBListEmpNo, ref String sActivateEmpNo, ref string EmpNo, AccessToken accesstoken, ref string EmpName, ref DateTime HiredDate, ref DateTime TerminationDate,ref String Department);

        /// <summary>
        /// Two outputs come back: the returned Employee and the ref Boolean. The ref flag is
        /// serialized both ways, so its initial value also reaches the service.
        /// </summary>
        [OperationContract]
         Employee CheckBankAccountLenghtAndDuplicate(Employee employee, ref Boolean IsLenghtIsEqual, AccessToken accesstoken);

        [OperationContract]
         DataSet GetSalaryAmount(string Period, FilterBy filter, AccessToken accesstoken);
        [OperationContract]
         void GenerateAnnualIncrement(string Period, string WageType, FilterBy filter, AccessToken accesstoken);

        [OperationContract]
         DataSet GetSalaryIncrementDetails(int ID, AccessToken accesstoken);

        [OperationContract]
         System.Boolean UpdateSalaryIncrement(AnnualIncrement obj, AccessToken accesstoken);

        [OperationContract]
         void DeleteAnnualIncrement(FilterBy filter, AccessToken accesstoken);
        /// <summary>
        /// The input is a whole DataSet, which is serialized with its schema and can make large
        /// requests. The result comes back as a StringBuilder, which is serialized as its text.
        /// </summary>
        [OperationContract]
        StringBuilder ChangeEmployeeIDByBatchValidation(DataSet ds, AccessToken accesstoken);
        /// <summary>
        /// The batch work is split across two calls. This processing call takes one old and new ID
        /// pair, separate from the validation call above, so the contract itself does not force
        /// validation to run first.
        /// </summary>
        [OperationContract]
        void ChangeEmployeeIDByBatchProcessing(string NewEmpID, string OldEmpID, Period period, AccessToken accesstoken);

        [OperationContract]
         void ProcessAnnualIncrement(FilterBy filter, AccessToken accesstoken);
        [OperationContract]
        EmployeeAutoComplete GetNextPreviousEmpNo(EmployeeSearchParam obj, AccessTokenDB accesstoken);

        [OperationContract]
         void GenerateBonusDue(string Period, FilterBy filter, AccessToken accesstoken);

        [OperationContract]
         DataSet GetBonusDueAmount(string Period, FilterBy filter, AccessToken accesstoken);

        [OperationContract]
         DataSet GetBonusDueDetailsByID(FilterBy obj, AccessToken accesstoken);

        [OperationContract]
         void DeleteBonusDue(FilterBy filter, AccessToken accesstoken);

        /// <summary>
        /// A List&lt;BonusDue&gt; and a FilterBy are sent together. The contract does not say
        /// whether the list or the filter selects the rows processed.
        /// </summary>
        [OperationContract]
         void ProcessBonusDue(List<BonusDue> lstObj, FilterBy obj, AccessToken accesstoken);
        [OperationContract]
        DateTime GetHiredDate(string EmpNo, AccessToken accesstoken);

        /// <summary>
        /// Returns an ERROR_OBJ instead of void. Callers must inspect that object, because a reply
        /// without a fault does not by itself mean success.
        /// </summary>
        [OperationContract]
         ERROR_OBJ SaveSunSetPackage(Sunset obj, AccessToken accesstoken);
        [OperationContract]
        DataSet LoadAllSunSetPackage(FilterBy obj, AccessToken accesstoken);
        [OperationContract]
        void DeleteSunSetPackage(Sunset obj, AccessToken accesstoken);
        [OperationContract]
        void GenerateSunsetTransaction(Sunset obj, AccessToken accesstoken);
        [OperationContract]
        DataSet GetSunsetTransaction(Sunset obj, AccessToken accesstoken);
        [OperationContract]
        DataSet GetSunsetPackageByID(FilterBy obj, AccessToken accesstoken);
        [OperationContract]
        void DeleteSunsetTrans(Sunset obj, AccessToken accesstoken);
        [OperationContract]
         void ProcessSunsetPackage(List<Sunset> lstObj, AccessToken accesstoken);
        /// <summary>
        /// The token type here is AccessTokenDB while the filter type is shared with AccessToken
        /// operations. Callers must pair them as typed.
        /// </summary>
        [OperationContract]
        List<EmployeeNN> GetEmpNoByEmploymentTypeAndDepartment(EmployeeSearchParam obj, FilterBy filter, AccessTokenDB accesstoken);

        [OperationContract]
         DataSet GetCaeerRecordByEmpNoLORREVEX(FilterBy obj, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet GetWageSalaryByTier(WageHeader obj, AccessTokenDB accesstoken);
        [OperationContract]
        void TansferLORREVEX(ReDesignationAndPromo obj, AccessTokenDB accesstoken);
        [OperationContract]
        DataSet GetWageSalaryByTierAndWageType(WageHeader obj, AccessTokenDB accesstoken);
        [OperationContract]
        DataSet GetWageDataByOcuupationAndEmploymentAndScheme(WageHeader obj, AccessTokenDB accesstoken);

        [OperationContract]
         DataSet GetBasicSalaryForSixMonth(WageHeader obj, AccessTokenDB accesstoken);

        /// <summary>
        /// The photo goes in the request as a byte array, so its size counts against the binding's
        /// message and array length quotas. Large images can be rejected before the service runs.
        /// </summary>
        [OperationContract]
         int UploadPhoto(string EmpNo, byte[] photo, AccessTokenDB accesstoken);
        [OperationContract]
        double LoadGrossByCompanyandPeriod(Period period, Company company, Query query, AccessToken accesstoken);
        [OperationContract]
         DataSet LoadIncrementEligibleEmployee(string Period, string WageType, FilterBy filter, AccessToken accesstoken);

        [OperationContract]
         AnnualIncrement ComputeSalaryByAppraisalGrade(WageHeader whObj, AccessTokenDB accesstoken);

        /// <summary>
        /// Takes a DateTime range as two values. Their kind (local, UTC or unspecified) is
        /// serialized with them, so callers should be consistent about it.
        /// </summary>
        [OperationContract]
         Boolean IsWorkingCalendar(string PayGroup, DateTime FromDate, DateTime ToDate, AccessToken accesstoken);
        [OperationContract]
        void DeleteMidMonthPayrollByID(MidMonthPayroll obj, AccessTokenDB accesstoken);

        [OperationContract]
         void SaveMidMonthDepartment(MidMonthPayroll obj, AccessTokenDB accesstoken);

        /// <summary>
        /// Unlike its neighbours, which take AccessTokenDB, this operation and the next take
        /// AccessToken.
        /// </summary>
        [OperationContract]
         DataSet GetAllMidMonthDepartmentByID(MidMonthPayroll obj, AccessToken accesstoken);

        [OperationContract]
         DataSet GetAllMidMonthDepartment(MidMonthPayroll obj, AccessToken accesstoken);

        [OperationContract]
         void ProcessMidMonthUpdate(MidMonthPayroll obj, AccessTokenDB accesstoken);
        [OperationContract]
        DataSet GetDocumentByEmpNo(FilterBy obj, AccessTokenDB accesstoken);

        [OperationContract]
         DataSet GetDocumentByID(EDocument obj, AccessTokenDB accesstoken);

        [OperationContract]
         void SaveDocument(List<EDocument> lstObj, AccessTokenDB accesstoken);

        [OperationContract]
         void DeleteDocument(EDocument obj, AccessTokenDB accesstoken);

        /// <summary>
        /// The parameters arrive as an object-valued dictionary and the result is a plain string.
        /// Callers must agree with the implementation on both the key names and the string format.
        /// </summary>
        [OperationContract]
         string GetEmpChildByEmpNo(System.Collections.Generic.Dictionary<string, Object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
         string GetEmpChildByEmpNoPeriod(System.Collections.Generic.Dictionary<string, Object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
         void SaveEmpChild(System.Collections.Generic.Dictionary<string, Object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
         void UpdateEmpChild(System.Collections.Generic.Dictionary<string, Object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
         void DeleteEmpChild(System.Collections.Generic.Dictionary<string, Object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
         void UpdateDepChildToEmpPayItem(System.Collections.Generic.Dictionary<string, Object> param, AccessTokenDB accessTokenDB);

        /// <summary>
        /// Unlike the SaveDocument operation above, this returns an int, which gives callers a
        /// value to check after a bulk upload.
        /// </summary>
        [OperationContract]
         int SaveDocumentMassUpload(List<EDocument> lstObj, AccessTokenDB accesstoken);

        [OperationContract]
         DataSet GetAllEmpNoAndNameByQuery(EmployeeSearchParam obj, AccessTokenDB accesstoken);

        /// <summary>
        /// The DateTime argument is non-nullable, so callers must always supply a date even if the
        /// search would not need one.
        /// </summary>
        [OperationContract]
        DataSet GetAllEmpNoAndNameByPassYear(EmployeeSearchParam obj, DateTime LastPaymentDate, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet LoadEmployeeForDropdownDataSet(Query query, Period period, AccessToken accesstoken);
        [OperationContract]
         void SaveBonusMapping(List<BonusMapping> Listobj, AccessTokenDB accessTokenDB);

        [OperationContract]
         DataSet LoadBonusMapping(AccessTokenDB accesstoken);

        [OperationContract]
         DataSet LoadBonusMappingByEmpType(string EmpType, AccessTokenDB accesstoken);

        [OperationContract]
         DataSet GetEIrasData(EIrasItems obj, AccessToken accesstoken);

        [OperationContract]
         DataSet LoadEmployeeForAutoCompleteDataSet(EmployeeSearchParam obj, AccessTokenDB accesstoken);

        [OperationContract]
         void UpdateFreeFieldFromReportCode(ReportCodeM rcmObj, AccessToken accessToken);

          [OperationContract]
         void InsertAuditView(string EmpNo, string TableName, string Page, string Period, string Cycle, AccessToken accesstoken);

          /// <summary>
          /// The same output pattern as CheckBankAccountLenghtAndDuplicate: a returned Employee
          /// plus a ref Boolean that is sent in both directions.
          /// </summary>
          [OperationContract]
          Employee CheckBankAccountLenghtAndBankName(Employee employee, ref Boolean IsLenghtIsEqual, AccessToken accesstoken);

         [OperationContract]
          DataSet GetSupervisorDefaultSetting(string EmpNo, AccessToken accesstoken);

         /// <summary>
         /// Returns a string rather than an int or void, unlike InsertEmployee and
         /// InsertEmployeeDB. Callers read the insert's outcome from that text.
         /// </summary>
         [OperationContract]
          string InsertEmployeeFromSinglePage(Employee employee, AccessToken accesstoken);

         [OperationContract]
          Period GetLorrevexPeriod(string EmpNo, AccessToken accesstoken);

         [OperationContract]
          DataSet GetLeaveSchemeByEmploymentType(string EmpType, string WorkGroup, AccessToken accesstoken);

         [OperationContract]
          DataSet GetPayGroupByEmploymentType(string EmpType, AccessToken accesstoken);
        [OperationContract]
         DataSet GetResignedEmployeeData(Employee obj, AccessToken accesstoken);

        [OperationContract]
         void ReactivateResignedStaff(Employee obj, AccessToken accesstoken);

         [OperationContract]
         List<EmpNoAndEmpName> LoadEmployeeForAutoCompleteByCompanyAndIncomeTax(Query query, AccessToken accesstoken);

         [OperationContract]
         DataSet GetSalaryAndEmpType(string EmployeeNo, AccessTokenDB accesstoken);

         [OperationContract]
         DataSet GetSubCodeByMainCode(CodeSubBO obj, AccessTokenDB accesstoken);

         [OperationContract]
         bool CheckPayItemExistence(string EmployeeNo, AccessTokenDB accesstoken);
        /// <summary>
        /// UniqueValue is typed object, so its runtime type must be one the serializer knows. The
        /// byte[] result is a copy delivered in the reply.
        /// </summary>
        [OperationContract]
         byte[] GetTimeStamp(string TableName, string ColumnaName, string UniqueColumn, object UniqueValue, AccessToken accesstoken);

        [OperationContract]
         DataSet LoadEmployeeByYear(Query query, ReportUtility reportUtil, AccessToken accesstoken);

        [OperationContract]
         void UpdateWinIDAndEmail(string EmpNo, string WinID, string Email, AccessTokenDB accesstoken);


        [OperationContract]
        DataSet GetEmpInfoForItMaintanceByEmpNo(string EmpNo, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet GetDataByLast5CharacterOfIC(string NewIC, AccessTokenDB accesstoken);

        /// <summary>
        /// Returns decimal, which avoids binary floating-point rounding for money, unlike the
        /// double returned by GetLatestSalaryByEmpNo.
        /// </summary>
        [OperationContract]
        decimal GetAllocateAmount(string EmpNo, string AllowanceCode, string LoginPeriod, AccessTokenDB accesstoken);
        [OperationContract]
        DataSet GetOccupationByEmploymentType(string EmploymentType, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet GetDataForKnowAPI(string Action, AccessToken access);

        /// <summary>
        /// All audit details are passed as separate strings. Parameter order must be kept because
        /// every one shares the same type.
        /// </summary>
        [OperationContract]
        void UpdateStatusAuditKnowByEmpNoAnd(string EmpNo, string Action, string ApiStatusCode, string ApiStatusMessage, string Argument, AccessToken access);

        /// <summary>
        /// Takes a List&lt;string&gt; plus a separate string flag-like argument. How QueryAll
        /// interacts with the list is defined only by the implementation.
        /// </summary>
        [OperationContract]
        DataSet GetLorrevexReEmploymentDueListReport(List<string> list, string QueryAll, AccessToken accesstoken);

        [OperationContract]
        void UpdateEDocument(EDocument obj, AccessTokenDB accesstoken);

        [OperationContract]
        DataSet GetEIrasDataByID(int ID, AccessToken accesstoken);

        [OperationContract]
        bool CheckedResignedEmpTP2(Employee obj, AccessToken accesstoken);

        /// <summary>
        /// This returns void, so the loaded values reach the caller only through the ref Employee,
        /// which is replaced by the deserialized reply copy.
        /// </summary>
        [OperationContract]
        void LoadHiredDateAndOccupation(ref Employee employee, AccessToken accesstoken);

    }
}
