namespace Lorrerex.eSolution.ePayroll.EmployeeResignationService
{
    using System.Data;
    using System.ServiceModel;

    using Lorrerex.eSolution.ePayroll.BO;

    [System.CodeDom.Compiler.GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(ConfigurationName = "EmployeeResignationService.IEmployeeResignationBAL")]
    public interface IEmployeeResignationBAL
    {
        [OperationContract(Action = "http://tempuri.org/IEmployeeResignationBAL/LoadData", ReplyAction = "http://tempuri.org/IEmployeeResignationBAL/LoadDataResponse")]
        [ServiceKnownType(typeof(Cycle))]
        [ServiceKnownType(typeof(Period))]
        [ServiceKnownType(typeof(Query))]
        [ServiceKnownType(typeof(Employee[]))]
        [ServiceKnownType(typeof(Employee))]
        [ServiceKnownType(typeof(Address))]
        [ServiceKnownType(typeof(Company))]
        [ServiceKnownType(typeof(CompanyCountry))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [ServiceKnownType(typeof(Allowance))]
        [ServiceKnownType(typeof(Code))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [ServiceKnownType(typeof(FormulaCode))]
        [ServiceKnownType(typeof(ImportTransaction))]
        [ServiceKnownType(typeof(ReportCodeMaster))]
        [ServiceKnownType(typeof(CustomSetting))]
        [ServiceKnownType(typeof(Mvc))]
        [ServiceKnownType(typeof(PasswordSetting))]
        [ServiceKnownType(typeof(PayparaDayRate))]
        [ServiceKnownType(typeof(PayparaOverTime))]
        [ServiceKnownType(typeof(PayparaRestDay))]
        [ServiceKnownType(typeof(PayparaShift))]
        [ServiceKnownType(typeof(SystemSetting))]
        [ServiceKnownType(typeof(CompanyCountryLock[]))]
        [ServiceKnownType(typeof(CompanyCountryLock))]
        [ServiceKnownType(typeof(Statutory[]))]
        [ServiceKnownType(typeof(Statutory))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [ServiceKnownType(typeof(Bank[]))]
        [ServiceKnownType(typeof(Bank))]
        [ServiceKnownType(typeof(Monetary))]
        [ServiceKnownType(typeof(Password[]))]
        [ServiceKnownType(typeof(Password))]
        [ServiceKnownType(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [ServiceKnownType(typeof(EmployeeMisc))]
        [ServiceKnownType(typeof(EmployeeCostCentre[]))]
        [ServiceKnownType(typeof(EmployeeCostCentre))]
        [ServiceKnownType(typeof(ReportUtility))]
        [ServiceKnownType(typeof(Employment))]
        [ServiceKnownType(typeof(PayGroup))]
        [ServiceKnownType(typeof(PayType))]
        [ServiceKnownType(typeof(TDetail))]
        [ServiceKnownType(typeof(THeader))]
        DataSet LoadData(Cycle cycle, Period period, Query query, Employee[] emplst, ReportUtility reportUtil, AccessToken accesstoken);
    }
}
