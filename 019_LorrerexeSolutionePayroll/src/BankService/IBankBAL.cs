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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="BankService.IBankBAL")]
    public interface IBankBAL
    {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/DeleteBankByAutoID", ReplyAction="http://tempuri.org/IBankBAL/DeleteBankByAutoIDResponse")]
        void DeleteBankByAutoID(Bank bank, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/Insert", ReplyAction="http://tempuri.org/IBankBAL/InsertResponse")]
        void Insert(Bank bank, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadbyAutoID", ReplyAction="http://tempuri.org/IBankBAL/LoadbyAutoIDResponse")]
        void LoadbyAutoID(ref Bank bank, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/Update", ReplyAction="http://tempuri.org/IBankBAL/UpdateResponse")]
        void Update(Bank bank, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/BankIDAndBankBranchExists", ReplyAction="http://tempuri.org/IBankBAL/BankIDAndBankBranchExistsResponse")]
        bool BankIDAndBankBranchExists(Bank bank, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/BankIDAndBankBranchExistsNoMultiCurrency", ReplyAction="http://tempuri.org/IBankBAL/BankIDAndBankBranchExistsNoMultiCurrencyResponse")]
        bool BankIDAndBankBranchExistsNoMultiCurrency(Bank bank, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadByCountry", ReplyAction="http://tempuri.org/IBankBAL/LoadByCountryResponse")]
        DataSet LoadByCountry(Country country, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadByCountryandSearchandRowRange", ReplyAction="http://tempuri.org/IBankBAL/LoadByCountryandSearchandRowRangeResponse")]
        DataSet LoadByCountryandSearchandRowRange(Country country, Search search, RowRange rowrange, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/SearchCount", ReplyAction="http://tempuri.org/IBankBAL/SearchCountResponse")]
        int SearchCount(Search search, Country country, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadUniqueBankIDandName", ReplyAction="http://tempuri.org/IBankBAL/LoadUniqueBankIDandNameResponse")]
        DataSet LoadUniqueBankIDandName(AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/BankIDAndBankBranchExistsInEmpBank", ReplyAction="http://tempuri.org/IBankBAL/BankIDAndBankBranchExistsInEmpBankResponse")]
        bool BankIDAndBankBranchExistsInEmpBank(Bank bank, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadBankIDandBranchandNameabdPhoneNumberandFaxNumberandByBankIDs", ReplyAction="http://tempuri.org/IBankBAL/LoadBankIDandBranchandNameabdPhoneNumberandFaxNumberandByBankIDsResponse")]
        DataSet LoadBankIDandBranchandNameabdPhoneNumberandFaxNumberandByBankIDs(List<Bank> banks, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/PrepareBankCashCheque", ReplyAction="http://tempuri.org/IBankBAL/PrepareBankCashChequeResponse")]
        void PrepareBankCashCheque(Bank bank, Cycle cycle, Period period, Query query, Company company, ReportUtility reportUtility, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadAllCash", ReplyAction="http://tempuri.org/IBankBAL/LoadAllCashResponse")]
        DataSet LoadAllCash(AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadAllCashExcel", ReplyAction="http://tempuri.org/IBankBAL/LoadAllCashExcelResponse")]
        DataSet LoadAllCashExcel(Dictionary<string, object> param, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadAllExportListing", ReplyAction="http://tempuri.org/IBankBAL/LoadAllExportListingResponse")]
        DataSet LoadAllExportListing(AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadAllExportListingExcel", ReplyAction="http://tempuri.org/IBankBAL/LoadAllExportListingExcelResponse")]
        DataSet LoadAllExportListingExcel(Dictionary<string, object> param, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadAllTt", ReplyAction="http://tempuri.org/IBankBAL/LoadAllTtResponse")]
        DataSet LoadAllTt(AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadAllTtExcel", ReplyAction="http://tempuri.org/IBankBAL/LoadAllTtExcelResponse")]
        DataSet LoadAllTtExcel(Dictionary<string, object> param, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadAllCheque", ReplyAction="http://tempuri.org/IBankBAL/LoadAllChequeResponse")]
        DataSet LoadAllCheque(AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadAllChequeExcel", ReplyAction="http://tempuri.org/IBankBAL/LoadAllChequeExcelResponse")]
        DataSet LoadAllChequeExcel(Dictionary<string, object> param, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadAllBankExport", ReplyAction="http://tempuri.org/IBankBAL/LoadAllBankExportResponse")]
        DataSet LoadAllBankExport(AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadAllBankExportExcel", ReplyAction="http://tempuri.org/IBankBAL/LoadAllBankExportExcelResponse")]
        DataSet LoadAllBankExportExcel(Dictionary<string, object> param, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadBankGiroList", ReplyAction="http://tempuri.org/IBankBAL/LoadBankGiroListResponse")]
        DataSet LoadBankGiroList(AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/ChequeCount", ReplyAction="http://tempuri.org/IBankBAL/ChequeCountResponse")]
        int ChequeCount(AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadComponentValuebyCodeandComponent", ReplyAction="http://tempuri.org/IBankBAL/LoadComponentValuebyCodeandComponentResponse")]
        bool LoadComponentValuebyCodeandComponent(ref OutDisk outDisk, AccessToken accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadOutDiskbyCode", ReplyAction="http://tempuri.org/IBankBAL/LoadOutDiskbyCodeResponse")]
        bool LoadOutDiskbyCode(out List<OutDisk> outDisks, OutDisk outDisk, AccessToken accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadProcessTypeandValueSrcbyCode", ReplyAction="http://tempuri.org/IBankBAL/LoadProcessTypeandValueSrcbyCodeResponse")]
        bool LoadProcessTypeandValueSrcbyCode(ref OutDisk outDisk, AccessToken accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadOutDiskDetailbyCodeandType", ReplyAction="http://tempuri.org/IBankBAL/LoadOutDiskDetailbyCodeandTypeResponse")]
        bool LoadOutDiskDetailbyCodeandType(out DataSet ds, OutDisk outDisk, AccessToken accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadBankExportDetail", ReplyAction="http://tempuri.org/IBankBAL/LoadBankExportDetailResponse")]
        DataSet LoadBankExportDetail(BankExport bankExport, Query query, Cycle cycle, Period period, Company company, ReportUtility reportUtility, AccessToken accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadDataForBankMasterSetupGrid", ReplyAction="http://tempuri.org/IBankBAL/LoadDataForBankMasterSetupGridResponse")]
        List<BankMasterSetup> LoadDataForBankMasterSetupGrid(BankMasterSetup obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/SaveEmployerBank", ReplyAction="http://tempuri.org/IBankBAL/SaveEmployerBankResponse")]
        string SaveEmployerBank(List<EmployerBankSetup> objList, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/DeleteEmployerBank", ReplyAction="http://tempuri.org/IBankBAL/DeleteEmployerBankResponse")]
        string DeleteEmployerBank(EmployerBankSetup obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadDataForEmployerBank", ReplyAction="http://tempuri.org/IBankBAL/LoadDataForEmployerBankResponse")]
        List<EmployerBankSetup> LoadDataForEmployerBank(EmployerBankSetup obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadDataForEmployerBankByQuery", ReplyAction="http://tempuri.org/IBankBAL/LoadDataForEmployerBankByQueryResponse")]
        List<EmployerBankSetup> LoadDataForEmployerBankByQuery(EmployerBankSetup obj, Query queryObj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadSettlement", ReplyAction="http://tempuri.org/IBankBAL/LoadSettlementResponse")]
        DataSet LoadSettlement(AccessToken accesstoken, string SelectedBank, Period periodObj, string SelectedCountry);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/InsertSettlement", ReplyAction="http://tempuri.org/IBankBAL/InsertSettlementResponse")]
        void InsertSettlement(BankMasterSetup obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/DeleteByID", ReplyAction="http://tempuri.org/IBankBAL/DeleteByIDResponse")]
        void DeleteByID(int id, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadBankDDL", ReplyAction="http://tempuri.org/IBankBAL/LoadBankDDLResponse")]
        List<BankIBGRout> LoadBankDDL(AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadGridViewRouteTable", ReplyAction="http://tempuri.org/IBankBAL/LoadGridViewRouteTableResponse")]
        List<BankIBGRout> LoadGridViewRouteTable(AccessToken accesstoken, string bankname);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/UpdateRouteCodeTable", ReplyAction="http://tempuri.org/IBankBAL/UpdateRouteCodeTableResponse")]
        void UpdateRouteCodeTable(List<BankIBGRout> listObj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/GetEmpByEmployerBank", ReplyAction="http://tempuri.org/IBankBAL/GetEmpByEmployerBankResponse")]
        DataSet GetEmpByEmployerBank(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadBranchCodeByAccNo", ReplyAction="http://tempuri.org/IBankBAL/LoadBranchCodeByAccNoResponse")]
        string LoadBranchCodeByAccNo(BankMasterSetup obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/GetCompanyEmployerBankByCompanyCode", ReplyAction="http://tempuri.org/IBankBAL/GetCompanyEmployerBankByCompanyCodeResponse")]
        DataSet GetCompanyEmployerBankByCompanyCode(string CompanyCode, string Country, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/InsertCompanyEmployerBank", ReplyAction="http://tempuri.org/IBankBAL/InsertCompanyEmployerBankResponse")]
        void InsertCompanyEmployerBank(EmployerBankSetup bank, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/UpdateCompanyEmployerBank", ReplyAction="http://tempuri.org/IBankBAL/UpdateCompanyEmployerBankResponse")]
        void UpdateCompanyEmployerBank(EmployerBankSetup bank, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/DeleteCompanyEmployerBank", ReplyAction="http://tempuri.org/IBankBAL/DeleteCompanyEmployerBankResponse")]
        string DeleteCompanyEmployerBank(EmployerBankSetup obj, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadAllCashWithBeneficiaryInfo", ReplyAction="http://tempuri.org/IBankBAL/LoadAllCashWithBeneficiaryInfoResponse")]
        DataSet LoadAllCashWithBeneficiaryInfo(AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadAllCashWithBeneficiaryInfoExcel", ReplyAction="http://tempuri.org/IBankBAL/LoadAllCashWithBeneficiaryInfoExcelResponse")]
        DataSet LoadAllCashWithBeneficiaryInfoExcel(Dictionary<string, object> param, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadAllChequeWithBeneficiaryInfo", ReplyAction="http://tempuri.org/IBankBAL/LoadAllChequeWithBeneficiaryInfoResponse")]
        DataSet LoadAllChequeWithBeneficiaryInfo(AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadAllChequeWithBeneficiaryInfoExcel", ReplyAction="http://tempuri.org/IBankBAL/LoadAllChequeWithBeneficiaryInfoExcelResponse")]
        DataSet LoadAllChequeWithBeneficiaryInfoExcel(Dictionary<string, object> param, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadAllTtWithBeneficiaryInfo", ReplyAction="http://tempuri.org/IBankBAL/LoadAllTtWithBeneficiaryInfoResponse")]
        DataSet LoadAllTtWithBeneficiaryInfo(AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadAllTtWithBeneficiaryInfoExcel", ReplyAction="http://tempuri.org/IBankBAL/LoadAllTtWithBeneficiaryInfoExcelResponse")]
        DataSet LoadAllTtWithBeneficiaryInfoExcel(Dictionary<string, object> param, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadAllBankExportWithBeneficiaryInfo", ReplyAction="http://tempuri.org/IBankBAL/LoadAllBankExportWithBeneficiaryInfoResponse")]
        DataSet LoadAllBankExportWithBeneficiaryInfo(AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadAllBankExportWithBeneficiaryInfoExcel", ReplyAction="http://tempuri.org/IBankBAL/LoadAllBankExportWithBeneficiaryInfoExcelResponse")]
        DataSet LoadAllBankExportWithBeneficiaryInfoExcel(Dictionary<string, object> param, AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IBankBAL/LoadAllHoldListing", ReplyAction="http://tempuri.org/IBankBAL/LoadAllHoldListingResponse")]
        DataSet LoadAllHoldListing(AccessToken accesstoken);
    }
}
