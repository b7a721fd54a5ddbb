using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace Lorrerex.eSolution.ePayroll.StatutoryCodeService
{
    using Bank = Lorrerex.eSolution.ePayroll.BO.Bank;
    using Query = Lorrerex.eSolution.ePayroll.BO.Query;
	[GeneratedCode("System.ServiceModel", "4.0.0.0")]
	[ServiceKnownType(typeof(Country))]
	[ServiceKnownType(typeof(System.Collections.Generic.List<Password>))]
	[ServiceKnownType(typeof(Password))]
	[ServiceKnownType(typeof(Allowance))]
	[ServiceKnownType(typeof(Code))]
	[ServiceKnownType(typeof(Category))]
	[ServiceKnownType(typeof(Cycle))]
	[ServiceKnownType(typeof(Period))]
	[ServiceKnownType(typeof(ESetup0))]
	[ServiceKnownType(typeof(FormulaCode))]
	[ServiceKnownType(typeof(ImportTransaction))]
	[ServiceKnownType(typeof(ReportCodeMaster))]
	[ServiceKnownType(typeof(CustomSetting))]
	[ServiceKnownType(typeof(Employee))]
	[ServiceKnownType(typeof(Address))]
	[ServiceKnownType(typeof(Company))]
	[ServiceKnownType(typeof(CompanyCountry))]
	[ServiceKnownType(typeof(System.Collections.Generic.List<CompanyCountryLock>))]
	[ServiceKnownType(typeof(CompanyCountryLock))]
	[ServiceKnownType(typeof(System.Collections.Generic.List<Statutory>))]
	[ServiceKnownType(typeof(Statutory))]
	[ServiceKnownType(typeof(StatutoryCode))]
	[ServiceKnownType(typeof(System.Collections.Generic.List<Bank>))]
	[ServiceKnownType(typeof(Bank))]
	[ServiceKnownType(typeof(Monetary))]
	[ServiceKnownType(typeof(Calendar))]
	[ServiceKnownType(typeof(EmployeeMisc))]
	[ServiceKnownType(typeof(System.Collections.Generic.List<EmployeeCostCentre>))]
	[ServiceKnownType(typeof(EmployeeCostCentre))]
	[ServiceKnownType(typeof(Query))]
	[ServiceKnownType(typeof(ReportUtility))]
	[ServiceKnownType(typeof(Employment))]
	[ServiceKnownType(typeof(PayGroup))]
	[ServiceKnownType(typeof(PayType))]
	[ServiceKnownType(typeof(TDetail))]
	[ServiceKnownType(typeof(THeader))]
	[ServiceKnownType(typeof(Mvc))]
	[ServiceKnownType(typeof(PasswordSetting))]
	[ServiceKnownType(typeof(PayparaDayRate))]
	[ServiceKnownType(typeof(PayparaOverTime))]
	[ServiceKnownType(typeof(PayparaRestDay))]
	[ServiceKnownType(typeof(PayparaShift))]
	[ServiceKnownType(typeof(SystemSetting))]
	[ServiceKnownType(typeof(System.Collections.Generic.List<StatutoryCode>))]
	[ServiceKnownType(typeof(System.Collections.Generic.List<Category>))]
	[ServiceContract(ConfigurationName = "StatutoryCodeService.IStatutoryCodeBAL")]
	public interface IStatutoryCodeBAL
	{
		[OperationContract(Action = "http://tempuri.org/IStatutoryCodeBAL/LoadbyCountry", ReplyAction = "http://tempuri.org/IStatutoryCodeBAL/LoadbyCountryResponse")]
		DataSet LoadbyCountry(Country country, AccessToken accesstoken);

		[OperationContract(Action = "http://tempuri.org/IStatutoryCodeBAL/LoadSingle", ReplyAction = "http://tempuri.org/IStatutoryCodeBAL/LoadSingleResponse")]
		void LoadSingle(ref StatutoryCode statutorycode, AccessToken accesstoken);

		[OperationContract(Action = "http://tempuri.org/IStatutoryCodeBAL/CodeExists", ReplyAction = "http://tempuri.org/IStatutoryCodeBAL/CodeExistsResponse")]
		bool CodeExists(StatutoryCode statutorycode, AccessToken accesstoken);

		[OperationContract(Action = "http://tempuri.org/IStatutoryCodeBAL/Insert", ReplyAction = "http://tempuri.org/IStatutoryCodeBAL/InsertResponse")]
		void Insert(StatutoryCode statutorycode, AccessToken accesstoken);

		[OperationContract(Action = "http://tempuri.org/IStatutoryCodeBAL/Update", ReplyAction = "http://tempuri.org/IStatutoryCodeBAL/UpdateResponse")]
		void Update(StatutoryCode statutorycode, AccessToken accesstoken);

		[OperationContract(Action = "http://tempuri.org/IStatutoryCodeBAL/Delete", ReplyAction = "http://tempuri.org/IStatutoryCodeBAL/DeleteResponse")]
		void Delete(StatutoryCode statutorycode, AccessToken accesstoken);

		[OperationContract(Action = "http://tempuri.org/IStatutoryCodeBAL/LoadCodeandDescriptionbyCodesandCountries", ReplyAction = "http://tempuri.org/IStatutoryCodeBAL/LoadCodeandDescriptionbyCodesandCountriesResponse")]
		DataSet LoadCodeandDescriptionbyCodesandCountries(System.Collections.Generic.List<StatutoryCode> statutorycodes, AccessToken accesstoken);

		[OperationContract(Action = "http://tempuri.org/IStatutoryCodeBAL/LoadAllTransValueByCountry", ReplyAction = "http://tempuri.org/IStatutoryCodeBAL/LoadAllTransValueByCountryResponse")]
		System.Collections.Generic.List<Category> LoadAllTransValueByCountry(Country country, Query query, AccessToken accesstoken);
	}
}
