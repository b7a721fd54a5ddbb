using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Lorrerex.eSolution.ePayroll.BankService
{
    using Lorrerex.eSolution.ePayroll.BO;

    [DebuggerStepThrough()]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class BankBALClient : ClientBase<IBankBAL>, IBankBAL
    {
        public BankBALClient()
        {
        }

        public BankBALClient(string endpointConfigurationName) : base(endpointConfigurationName)
        {
        }

        public BankBALClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }

        public BankBALClient(string endpointConfigurationName, EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }

        public BankBALClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        public void DeleteBankByAutoID(Bank bank, AccessToken accesstoken)
        {
            Channel.DeleteBankByAutoID(bank, accesstoken);
        }

        public void Insert(Bank bank, AccessToken accesstoken)
        {
            Channel.Insert(bank, accesstoken);
        }

        public void LoadbyAutoID(ref Bank bank, AccessToken accesstoken)
        {
            Channel.LoadbyAutoID(ref bank, accesstoken);
        }

        public void Update(Bank bank, AccessToken accesstoken)
        {
            Channel.Update(bank, accesstoken);
        }

        public bool BankIDAndBankBranchExists(Bank bank, AccessToken accesstoken)
        {
            return Channel.BankIDAndBankBranchExists(bank, accesstoken);
        }

        public bool BankIDAndBankBranchExistsNoMultiCurrency(Bank bank, AccessToken accesstoken)
        {
            return Channel.BankIDAndBankBranchExistsNoMultiCurrency(bank, accesstoken);
        }

        public DataSet LoadByCountry(Country country, AccessToken accesstoken)
        {
            return Channel.LoadByCountry(country, accesstoken);
        }

        public DataSet LoadByCountryandSearchandRowRange(Country country, Search search, RowRange rowrange, AccessToken accesstoken)
        {
            return Channel.LoadByCountryandSearchandRowRange(country, search, rowrange, accesstoken);
        }

        public int SearchCount(Search search, Country country, AccessToken accesstoken)
        {
            return Channel.SearchCount(search, country, accesstoken);
        }

        public DataSet LoadUniqueBankIDandName(AccessToken accesstoken)
        {
            return Channel.LoadUniqueBankIDandName(accesstoken);
        }

        public bool BankIDAndBankBranchExistsInEmpBank(Bank bank, AccessToken accesstoken)
        {
            return Channel.BankIDAndBankBranchExistsInEmpBank(bank, accesstoken);
        }

        public DataSet LoadBankIDandBranchandNameabdPhoneNumberandFaxNumberandByBankIDs(List<Bank> banks, AccessToken accesstoken)
        {
            return Channel.LoadBankIDandBranchandNameabdPhoneNumberandFaxNumberandByBankIDs(banks, accesstoken);
        }

        public void PrepareBankCashCheque(Bank bank, Cycle cycle, Period period, Query query, Company company, ReportUtility reportUtility, AccessToken accesstoken)
        {
            Channel.PrepareBankCashCheque(bank, cycle, period, query, company, reportUtility, accesstoken);
        }

        public DataSet LoadAllCash(AccessToken accesstoken)
        {
            return Channel.LoadAllCash(accesstoken);
        }

        public DataSet LoadAllCashExcel(Dictionary<string, object> param, AccessToken accesstoken)
        {
            return Channel.LoadAllCashExcel(param, accesstoken);
        }

        public DataSet LoadAllExportListing(AccessToken accesstoken)
        {
            return Channel.LoadAllExportListing(accesstoken);
        }

        public DataSet LoadAllExportListingExcel(Dictionary<string, object> param, AccessToken accesstoken)
        {
            return Channel.LoadAllExportListingExcel(param, accesstoken);
        }

        public DataSet LoadAllTt(AccessToken accesstoken)
        {
            return Channel.LoadAllTt(accesstoken);
        }

        public DataSet LoadAllTtExcel(Dictionary<string, object> param, AccessToken accesstoken)
        {
            return Channel.LoadAllTtExcel(param, accesstoken);
        }

        public DataSet LoadAllCheque(AccessToken accesstoken)
        {
            return Channel.LoadAllCheque(accesstoken);
        }

        public DataSet LoadAllChequeExcel(Dictionary<string, object> param, AccessToken accesstoken)
        {
            return Channel.LoadAllChequeExcel(param, accesstoken);
        }

        public DataSet LoadAllBankExport(AccessToken accesstoken)
        {
            return Channel.LoadAllBankExport(accesstoken);
        }

        public DataSet LoadAllBankExportExcel(Dictionary<string, object> param, AccessToken accesstoken)
        {
            return Channel.LoadAllBankExportExcel(param, accesstoken);
        }

        public DataSet LoadBankGiroList(AccessToken accesstoken)
        {
            return Channel.LoadBankGiroList(accesstoken);
        }

        public int ChequeCount(AccessToken accesstoken)
        {
            return Channel.ChequeCount(accesstoken);
        }

        public bool LoadComponentValuebyCodeandComponent(ref OutDisk outDisk, AccessToken accessToken)
        {
            return Channel.LoadComponentValuebyCodeandComponent(ref outDisk, accessToken);
        }

        public bool LoadOutDiskbyCode(out List<OutDisk> outDisks, OutDisk outDisk, AccessToken accessToken)
        {
            return Channel.LoadOutDiskbyCode(out outDisks, outDisk, accessToken);
        }

        public bool LoadProcessTypeandValueSrcbyCode(ref OutDisk outDisk, AccessToken accessToken)
        {
            return Channel.LoadProcessTypeandValueSrcbyCode(ref outDisk, accessToken);
        }

        public bool LoadOutDiskDetailbyCodeandType(out DataSet ds, OutDisk outDisk, AccessToken accessToken)
        {
            return Channel.LoadOutDiskDetailbyCodeandType(out ds, outDisk, accessToken);
        }

        public DataSet LoadBankExportDetail(BankExport bankExport, Query query, Cycle cycle, Period period, Company company, ReportUtility reportUtility, AccessToken accessToken)
        {
            return Channel.LoadBankExportDetail(bankExport, query, cycle, period, company, reportUtility, accessToken);
        }

        public List<BankMasterSetup> LoadDataForBankMasterSetupGrid(BankMasterSetup obj, AccessToken accesstoken)
        {
            return Channel.LoadDataForBankMasterSetupGrid(obj, accesstoken);
        }

        public string SaveEmployerBank(List<EmployerBankSetup> objList, AccessToken accesstoken)
        {
            return Channel.SaveEmployerBank(objList, accesstoken);
        }

        public string DeleteEmployerBank(EmployerBankSetup obj, AccessToken accesstoken)
        {
            return Channel.DeleteEmployerBank(obj, accesstoken);
        }

        public List<EmployerBankSetup> LoadDataForEmployerBank(EmployerBankSetup obj, AccessToken accesstoken)
        {
            return Channel.LoadDataForEmployerBank(obj, accesstoken);
        }

        public List<EmployerBankSetup> LoadDataForEmployerBankByQuery(EmployerBankSetup obj, Query queryObj, AccessToken accesstoken)
        {
            return Channel.LoadDataForEmployerBankByQuery(obj, queryObj, accesstoken);
        }

        public DataSet LoadSettlement(AccessToken accesstoken, string SelectedBank, Period periodObj, string SelectedCountry)
        {
            return Channel.LoadSettlement(accesstoken, SelectedBank, periodObj, SelectedCountry);
        }

        public void InsertSettlement(BankMasterSetup obj, AccessToken accesstoken)
        {
            Channel.InsertSettlement(obj, accesstoken);
        }

        public void DeleteByID(int id, AccessToken accesstoken)
        {
            Channel.DeleteByID(id, accesstoken);
        }

        public List<BankIBGRout> LoadBankDDL(AccessToken accesstoken)
        {
            return Channel.LoadBankDDL(accesstoken);
        }

        public List<BankIBGRout> LoadGridViewRouteTable(AccessToken accesstoken, string bankname)
        {
            return Channel.LoadGridViewRouteTable(accesstoken, bankname);
        }

        public void UpdateRouteCodeTable(List<BankIBGRout> listObj, AccessToken accesstoken)
        {
            Channel.UpdateRouteCodeTable(listObj, accesstoken);
        }

        public DataSet GetEmpByEmployerBank(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            return Channel.GetEmpByEmployerBank(param, accessTokenDB);
        }

        public string LoadBranchCodeByAccNo(BankMasterSetup obj, AccessToken accesstoken)
        {
            return Channel.LoadBranchCodeByAccNo(obj, accesstoken);
        }

        public DataSet GetCompanyEmployerBankByCompanyCode(string CompanyCode, string Country, AccessToken accesstoken)
        {
            return Channel.GetCompanyEmployerBankByCompanyCode(CompanyCode, Country, accesstoken);
        }

        public void InsertCompanyEmployerBank(EmployerBankSetup bank, AccessToken accesstoken)
        {
            Channel.InsertCompanyEmployerBank(bank, accesstoken);
        }

        public void UpdateCompanyEmployerBank(EmployerBankSetup bank, AccessToken accesstoken)
        {
            Channel.UpdateCompanyEmployerBank(bank, accesstoken);
        }

        public string DeleteCompanyEmployerBank(EmployerBankSetup obj, AccessToken accesstoken)
        {
            return Channel.DeleteCompanyEmployerBank(obj, accesstoken);
        }

        public DataSet LoadAllCashWithBeneficiaryInfo(AccessToken accesstoken)
        {
            return Channel.LoadAllCashWithBeneficiaryInfo(accesstoken);
        }

        public DataSet LoadAllCashWithBeneficiaryInfoExcel(Dictionary<string, object> param, AccessToken accesstoken)
        {
            return Channel.LoadAllCashWithBeneficiaryInfoExcel(param, accesstoken);
        }

        public DataSet LoadAllChequeWithBeneficiaryInfo(AccessToken accesstoken)
        {
            return Channel.LoadAllChequeWithBeneficiaryInfo(accesstoken);
        }

        public DataSet LoadAllChequeWithBeneficiaryInfoExcel(Dictionary<string, object> param, AccessToken accesstoken)
        {
            return Channel.LoadAllChequeWithBeneficiaryInfoExcel(param, accesstoken);
        }

        public DataSet LoadAllTtWithBeneficiaryInfo(AccessToken accesstoken)
        {
            return Channel.LoadAllTtWithBeneficiaryInfo(accesstoken);
        }

        public DataSet LoadAllTtWithBeneficiaryInfoExcel(Dictionary<string, object> param, AccessToken accesstoken)
        {
            return Channel.LoadAllTtWithBeneficiaryInfoExcel(param, accesstoken);
        }

        public DataSet LoadAllBankExportWithBeneficiaryInfo(AccessToken accesstoken)
        {
            return Channel.LoadAllBankExportWithBeneficiaryInfo(accesstoken);
        }

        public DataSet LoadAllBankExportWithBeneficiaryInfoExcel(Dictionary<string, object> param, AccessToken accesstoken)
        {
            return Channel.LoadAllBankExportWithBeneficiaryInfoExcel(param, accesstoken);
        }

        public DataSet LoadAllHoldListing(AccessToken accesstoken)
        {
            return Channel.LoadAllHoldListing(accesstoken);
        }
    }
}

namespace Lorrerex.eSolution.ePayroll.AuditService
{
    using Lorrerex.eSolution.ePayroll.BO;

    [DebuggerStepThrough()]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public class AuditBALClient : ClientBase<IAuditBAL>, IAuditBAL
    {
        public AuditBALClient()
        {
        }

        public AuditBALClient(string endpointConfigurationName) : base(endpointConfigurationName)
        {
        }

        public AuditBALClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }

        public AuditBALClient(string endpointConfigurationName, EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }

        public AuditBALClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        public DataSet GetAuditBank(Query QueryObj, string sOption, AccessToken AccessObj)
        {
            return Channel.GetAuditBank(QueryObj, sOption, AccessObj);
        }

        public DataSet GetAuditRegular(Query QueryObj, AccessToken AccessObj)
        {
            return Channel.GetAuditRegular(QueryObj, AccessObj);
        }

        public DataSet GetAuditUserPass(Query QueryObj, AccessToken AccessObj)
        {
            return Channel.GetAuditUserPass(QueryObj, AccessObj);
        }

        public DataSet GetINCOTextFile(IncoCalc obj, AccessToken AccessObj)
        {
            return Channel.GetINCOTextFile(obj, AccessObj);
        }

        public void DeleteIncoNotCurrentPeriod(IncoCalc obj, AccessToken AccessObj)
        {
            Channel.DeleteIncoNotCurrentPeriod(obj, AccessObj);
        }

        public void InsertAuditMain(Audit audit, AccessToken accesstoken)
        {
            Channel.InsertAuditMain(audit, accesstoken);
        }

        public DataSet BindAuditDetail(AccessToken accesstoken, Query query, ReportUtility reportUtil)
        {
            return Channel.BindAuditDetail(accesstoken, query, reportUtil);
        }

        public void InsertAuditDetailsLORREVEX(AccessToken accesstoken, List<ReportUtility> listObj)
        {
            Channel.InsertAuditDetailsLORREVEX(accesstoken, listObj);
        }

        public DataSet GetAuditHeader(AccessTokenDB accesstoken, AuditMainHeader obj)
        {
            return Channel.GetAuditHeader(accesstoken, obj);
        }

        public DataSet GetAuditDetail(AccessTokenDB accesstoken, AuditMainHeader obj)
        {
            return Channel.GetAuditDetail(accesstoken, obj);
        }

        public void UpdateAuditDetailsLORREVEX(AccessTokenDB accesstoken, List<Audit> listObj)
        {
            Channel.UpdateAuditDetailsLORREVEX(accesstoken, listObj);
        }

        public DataSet GetAuditDetailForApproval(string UserId, string EmpNo, string IsApproved, bool IsStandIn, AccessToken accesstoken)
        {
            return Channel.GetAuditDetailForApproval(UserId, EmpNo, IsApproved, IsStandIn, accesstoken);
        }

        public DataSet LoadAuditDetails(string EmpNo, string ApproveStatus, string LastActionBy, AccessToken accesstoken)
        {
            return Channel.LoadAuditDetails(EmpNo, ApproveStatus, LastActionBy, accesstoken);
        }

        public DataSet GetEmployesByApprovals(string UserId, string QueryAll, string ApprovalStatus, bool IsStandIn, AccessToken accesstoken)
        {
            return Channel.GetEmployesByApprovals(UserId, QueryAll, ApprovalStatus, IsStandIn, accesstoken);
        }

        public void UpdateAuditHeaderDetails(List<AuditHeaderApproval> listObj, AccessToken accessToken)
        {
            Channel.UpdateAuditHeaderDetails(listObj, accessToken);
        }

        public DataSet LoadAppprovalSetupByCompanyCode(string CompanyCode, AccessToken accesstoken)
        {
            return Channel.LoadAppprovalSetupByCompanyCode(CompanyCode, accesstoken);
        }

        public void UpdateAuditApproval(List<AuditApproval> listObj, AccessToken accessToken)
        {
            Channel.UpdateAuditApproval(listObj, accessToken);
        }

        public DataSet LoadApprovalDataForReport(string Users, DateTime dFromDate, DateTime dToDate, string Employees, string ApprovaedStatuss, string Actions, AccessToken accesstoken)
        {
            return Channel.LoadApprovalDataForReport(Users, dFromDate, dToDate, Employees, ApprovaedStatuss, Actions, accesstoken);
        }

        public DataSet LoadUserByCondition(DateTime dFromDate, DateTime dToDate, string ApprovaedStatuss, string Actions, AccessToken accesstoken)
        {
            return Channel.LoadUserByCondition(dFromDate, dToDate, ApprovaedStatuss, Actions, accesstoken);
        }

        public DataSet LoadEmployeeByCondition(string QueryAll, string Users, DateTime dFromDate, DateTime dToDate, string ApprovaedStatuss, string Actions, AccessToken accesstoken)
        {
            return Channel.LoadEmployeeByCondition(QueryAll, Users, dFromDate, dToDate, ApprovaedStatuss, Actions, accesstoken);
        }
    }
}
