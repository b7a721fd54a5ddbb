/*
 * Declares the WCF contract for bank work: bank master records, employer and company bank setups,
 * settlement and route-code tables, OutDisk definitions, and the cash, cheque, Tt, bank-export,
 * giro and hold listings. Each operation takes the business objects it needs plus an access token.
 * It returns a DataSet, a typed list, a scalar or nothing. Several operations also send data back
 * through ref or out parameters, which WCF writes from the reply. The interface holds no state, so
 * every call carries all of its own inputs.
 */
namespace EpayrollServiceLibrary
{
	using System.Data;
	using System.Collections.Generic;
    using System.ServiceModel;
    using Lorrerex.eSolution.ePayroll.BO;
	
	/// <summary>
	/// With no access modifier this interface is internal to its assembly. WCF requires every
	/// operation name in one contract to be unique, so any overload added here needs a distinct
	/// Name on its OperationContract.
	/// </summary>
	[ServiceContract]
	interface IBankBAL
	{
		/// <summary>
		/// No operation sets IsOneWay, so even void operations are request-reply: the caller waits
		/// for the service to finish and receives any fault it raises.
		/// </summary>
		[OperationContract]
		void DeleteBankByAutoID(Lorrerex.eSolution.ePayroll.BO.Bank bank,
                                Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		void Insert(Lorrerex.eSolution.ePayroll.BO.Bank bank, 
                    Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// The bank is passed by ref. WCF sends it in the request and, on reply, writes the
		/// service's copy back into the caller's variable. The caller therefore ends up holding a
		/// new instance, not the object it passed.
		/// </summary>
		[OperationContract]
		void LoadbyAutoID(ref Lorrerex.eSolution.ePayroll.BO.Bank bank, 
                          Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		void Update(Lorrerex.eSolution.ePayroll.BO.Bank bank, 
                    Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// This check, its NoMultiCurrency variant and BankIDAndBankBranchExistsInEmpBank all take
		/// the same Bank and answer only with a bool.
		/// </summary>
		[OperationContract]
		bool BankIDAndBankBranchExists(Lorrerex.eSolution.ePayroll.BO.Bank bank, 
                                       Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		bool BankIDAndBankBranchExistsNoMultiCurrency(
            Lorrerex.eSolution.ePayroll.BO.Bank bank,
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadByCountry(Lorrerex.eSolution.ePayroll.BO.Country country, 
                              Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadByCountryandSearchandRowRange(
            Lorrerex.eSolution.ePayroll.BO.Country country,
            Lorrerex.eSolution.ePayroll.BO.Search search,
            Lorrerex.eSolution.ePayroll.BO.RowRange rowrange,
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// SearchCount takes the same Search and Country as LoadByCountryandSearchandRowRange but
		/// no RowRange. Note that its Search comes before Country, the reverse of that operation.
		/// </summary>
		[OperationContract]
		int SearchCount(Lorrerex.eSolution.ePayroll.BO.Search search, 
                        Lorrerex.eSolution.ePayroll.BO.Country country, 
                        Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadUniqueBankIDandName(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		bool BankIDAndBankBranchExistsInEmpBank(
            Lorrerex.eSolution.ePayroll.BO.Bank bank, 
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// The whole List&lt;Bank&gt; is serialized into one request, so a long list has to fit
		/// within the message size the binding accepts.
		/// </summary>
		[OperationContract]
		DataSet LoadBankIDandBranchandNameabdPhoneNumberandFaxNumberandByBankIDs(
            List<Lorrerex.eSolution.ePayroll.BO.Bank> banks, 
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// None of the seven parameters is ref or out, and the operation returns void. Changes the
		/// service makes to these objects therefore never reach the caller.
		/// </summary>
		[OperationContract]
		void PrepareBankCashCheque(Lorrerex.eSolution.ePayroll.BO.Bank bank, 
                                   Lorrerex.eSolution.ePayroll.BO.Cycle cycle, 
                                   Lorrerex.eSolution.ePayroll.BO.Period period, 
                                   Lorrerex.eSolution.ePayroll.BO.Query query, 
                                   Lorrerex.eSolution.ePayroll.BO.Company company, 
                                   Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtility, 
                                   Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// Most listings come in pairs: a plain form that takes only the token, and an Excel form
		/// that adds a parameter dictionary. This holds for Cash, ExportListing, Tt, Cheque,
		/// BankExport, and the WithBeneficiaryInfo forms of Cash, Cheque, Tt and BankExport.
		/// </summary>
		[OperationContract]
		DataSet LoadAllCash(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// Dictionary values are typed as object, so each is serialized by its runtime type.
		/// Strings and primitives pass, but any other type must be known to the serializer or the
		/// call fails.
		/// </summary>
		[OperationContract]
		DataSet LoadAllCashExcel(Dictionary<string,object> param,Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadAllExportListing(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadAllExportListingExcel(Dictionary<string,object> param,Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadAllTt(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadAllTtExcel(Dictionary<string,object> param, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadAllCheque(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadAllChequeExcel(Dictionary<string,object> param, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadAllBankExport(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadAllBankExportExcel(Dictionary<string,object> param,Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadBankGiroList(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// ChequeCount takes only the token, so nothing in its signature narrows what it counts.
		/// </summary>
		[OperationContract]
		int ChequeCount(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// This operation and LoadProcessTypeandValueSrcbyCode return a bool and also send the
		/// OutDisk back by ref. Read any filled-in values from the returned copy, not from the
		/// object held before the call.
		/// </summary>
		[OperationContract]
		bool LoadComponentValuebyCodeandComponent(ref Lorrerex.eSolution.ePayroll.BO.OutDisk outDisk, 
                                                  Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken);
		/// <summary>
		/// The OutDisk goes in by value, and the list comes back through out, so WCF builds the
		/// list fresh from the reply.
		/// </summary>
		[OperationContract]
		bool LoadOutDiskbyCode(Lorrerex.eSolution.ePayroll.BO.OutDisk outDisk, 
                               out List<Lorrerex.eSolution.ePayroll.BO.OutDisk> outDisks, 
                               Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken);
		[OperationContract]
		bool LoadProcessTypeandValueSrcbyCode(ref Lorrerex.eSolution.ePayroll.BO.OutDisk outDisk, 
                                              Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken);
		/// <summary>
		/// The DataSet is an out parameter created from the reply, alongside the bool return value.
		/// </summary>
		[OperationContract]
		bool LoadOutDiskDetailbyCodeandType(Lorrerex.eSolution.ePayroll.BO.OutDisk outDisk, 
                                            out DataSet ds, 
                                            Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken);
		/// <summary>
		/// LoadBankExportDetail takes the same Query, Cycle, Period, Company and ReportUtility
		/// objects as PrepareBankCashCheque, but starts from a BankExport and returns its result as
		/// a DataSet.
		/// </summary>
		[OperationContract]
		DataSet LoadBankExportDetail(
            Lorrerex.eSolution.ePayroll.BO.BankExport bankExport, 
            Lorrerex.eSolution.ePayroll.BO.Query query, 
            Lorrerex.eSolution.ePayroll.BO.Cycle cycle, 
            Lorrerex.eSolution.ePayroll.BO.Period period, 
            Lorrerex.eSolution.ePayroll.BO.Company company, 
            Lorrerex.eSolution.ePayroll.BO.ReportUtility reportUtility, 
            Lorrerex.eSolution.ePayroll.BO.AccessToken accessToken);
		
		
		[OperationContract]
		List<Lorrerex.eSolution.ePayroll.BO.BankMasterSetup> LoadDataForBankMasterSetupGrid(
            Lorrerex.eSolution.ePayroll.BO.BankMasterSetup obj, 
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		
		/// <summary>
		/// SaveEmployerBank sends the whole list in one call. Like DeleteEmployerBank and
		/// DeleteCompanyEmployerBank, it answers with a string rather than void.
		/// </summary>
		[OperationContract]
		string SaveEmployerBank(List<Lorrerex.eSolution.ePayroll.BO.EmployerBankSetup> objList, 
                                Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		
		[OperationContract]
		string DeleteEmployerBank(Lorrerex.eSolution.ePayroll.BO.EmployerBankSetup obj, 
                                  Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		List<Lorrerex.eSolution.ePayroll.BO.EmployerBankSetup> LoadDataForEmployerBank(
            Lorrerex.eSolution.ePayroll.BO.EmployerBankSetup obj, 
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		List<Lorrerex.eSolution.ePayroll.BO.EmployerBankSetup> 
            LoadDataForEmployerBankByQuery(
                Lorrerex.eSolution.ePayroll.BO.EmployerBankSetup obj, 
                Lorrerex.eSolution.ePayroll.BO.Query queryObj, 
                Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// Unlike most operations here, the token comes first; the bank and country are plain
		/// strings around a Period.
		/// </summary>
		[OperationContract]
		DataSet LoadSettlement(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, 
                               string SelectedBank, 
                               Lorrerex.eSolution.ePayroll.BO.Period periodObj, 
                               string SelectedCountry);
		[OperationContract]
		void InsertSettlement(Lorrerex.eSolution.ePayroll.BO.BankMasterSetup obj, 
                              Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		
		/// <summary>
		/// DeleteByID takes only an int key, not a business object.
		/// </summary>
		[OperationContract]
		void DeleteByID(int id, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// LoadBankDDL and LoadGridViewRouteTable return List&lt;BankIBGRout&gt;, the same type
		/// that UpdateRouteCodeTable takes back. A caller can therefore load rows, edit them and
		/// send them in one call.
		/// </summary>
		[OperationContract]
		List<Lorrerex.eSolution.ePayroll.BO.BankIBGRout> LoadBankDDL(
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		List<Lorrerex.eSolution.ePayroll.BO.BankIBGRout> LoadGridViewRouteTable(
            Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken,
            string bankname);
		[OperationContract]
		void UpdateRouteCodeTable(List<Lorrerex.eSolution.ePayroll.BO.BankIBGRout> listObj,
                                  Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// GetEmpByEmployerBank is the only operation in this contract that takes an AccessTokenDB
		/// instead of an AccessToken.
		/// </summary>
		[OperationContract]
		DataSet GetEmpByEmployerBank(Dictionary<string, object> param,
                                     Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
		[OperationContract]
		string LoadBranchCodeByAccNo(Lorrerex.eSolution.ePayroll.BO.BankMasterSetup obj,
                                     Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// The company employer bank operations key on CompanyCode and Country as strings. Insert
		/// and Update return void, while DeleteCompanyEmployerBank returns a string.
		/// </summary>
		[OperationContract]
		DataSet GetCompanyEmployerBankByCompanyCode(string CompanyCode, string Country, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		void InsertCompanyEmployerBank(Lorrerex.eSolution.ePayroll.BO.EmployerBankSetup bank, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		void UpdateCompanyEmployerBank(Lorrerex.eSolution.ePayroll.BO.EmployerBankSetup bank, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		string DeleteCompanyEmployerBank(Lorrerex.eSolution.ePayroll.BO.EmployerBankSetup obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// The WithBeneficiaryInfo listings repeat the plain-and-Excel pattern for Cash, Cheque, Tt
		/// and BankExport.
		/// </summary>
		[OperationContract]
		DataSet LoadAllCashWithBeneficiaryInfo(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadAllCashWithBeneficiaryInfoExcel(Dictionary<string,object> param,Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadAllChequeWithBeneficiaryInfo(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadAllChequeWithBeneficiaryInfoExcel(Dictionary<string,object> param, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadAllTtWithBeneficiaryInfo(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadAllTtWithBeneficiaryInfoExcel(Dictionary<string,object> param, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadAllBankExportWithBeneficiaryInfo(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		[OperationContract]
		DataSet LoadAllBankExportWithBeneficiaryInfoExcel(Dictionary<string,object> param,Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
		/// <summary>
		/// LoadAllHoldListing and LoadBankGiroList have no Excel form taking a parameter
		/// dictionary.
		/// </summary>
		[OperationContract]
		DataSet LoadAllHoldListing(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
    }
}
