namespace Lorrerex.eSolution.ePayroll.UserService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="UserService.IUserBAL")]
    public interface IUserBAL {

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/Login", ReplyAction="http://tempuri.org/IUserBAL/LoginResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserSetupBO))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupUserProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserAccessProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserDepartment[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserDepartment))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        LoginResponse Login(LoginRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/Login", ReplyAction="http://tempuri.org/IUserBAL/LoginResponse")]
        System.Threading.Tasks.Task<LoginResponse> LoginAsync(LoginRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/UpdatePassword", ReplyAction="http://tempuri.org/IUserBAL/UpdatePasswordResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserSetupBO))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupUserProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserAccessProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserDepartment[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserDepartment))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.User))]
        void UpdatePassword(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.Profile profile);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/UpdatePassword", ReplyAction="http://tempuri.org/IUserBAL/UpdatePasswordResponse")]
        System.Threading.Tasks.Task UpdatePasswordAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.Profile profile);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadDistinctUsers", ReplyAction="http://tempuri.org/IUserBAL/LoadDistinctUsersResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserSetupBO))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupUserProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserAccessProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserDepartment[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserDepartment))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        System.Data.DataSet LoadDistinctUsers(Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadDistinctUsers", ReplyAction="http://tempuri.org/IUserBAL/LoadDistinctUsersResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadDistinctUsersAsync(Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadIDandNamebyProfileandGroupnotNON", ReplyAction="http://tempuri.org/IUserBAL/LoadIDandNamebyProfileandGroupnotNONResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessToken))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.User))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserSetupBO))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupUserProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserAccessProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserDepartment[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserDepartment))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        System.Data.DataSet LoadIDandNamebyProfileandGroupnotNON(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadIDandNamebyProfileandGroupnotNON", ReplyAction="http://tempuri.org/IUserBAL/LoadIDandNamebyProfileandGroupnotNONResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadIDandNamebyProfileandGroupnotNONAsync(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/ChangePassword", ReplyAction="http://tempuri.org/IUserBAL/ChangePasswordResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserSetupBO))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupUserProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserAccessProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserDepartment[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserDepartment))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        ChangePasswordResponse ChangePassword(ChangePasswordRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/ChangePassword", ReplyAction="http://tempuri.org/IUserBAL/ChangePasswordResponse")]
        System.Threading.Tasks.Task<ChangePasswordResponse> ChangePasswordAsync(ChangePasswordRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadProfile", ReplyAction="http://tempuri.org/IUserBAL/LoadProfileResponse")]
        System.Data.DataSet LoadProfile(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadProfile", ReplyAction="http://tempuri.org/IUserBAL/LoadProfileResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadProfileAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUser", ReplyAction="http://tempuri.org/IUserBAL/LoadUserResponse")]
        System.Data.DataSet LoadUser(string ProfileCode, string ParentID, string GroupID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUser", ReplyAction="http://tempuri.org/IUserBAL/LoadUserResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadUserAsync(string ProfileCode, string ParentID, string GroupID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUserData", ReplyAction="http://tempuri.org/IUserBAL/LoadUserDataResponse")]
        System.Data.DataSet LoadUserData(string ProfileData, string UserID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUserData", ReplyAction="http://tempuri.org/IUserBAL/LoadUserDataResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadUserDataAsync(string ProfileData, string UserID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/Delete", ReplyAction="http://tempuri.org/IUserBAL/DeleteResponse")]
        void Delete(string UserID, string ProfileID, string GroupID, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/Delete", ReplyAction="http://tempuri.org/IUserBAL/DeleteResponse")]
        System.Threading.Tasks.Task DeleteAsync(string UserID, string ProfileID, string GroupID, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/SaveGroupMaster", ReplyAction="http://tempuri.org/IUserBAL/SaveGroupMasterResponse")]
        void SaveGroupMaster(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/SaveGroupMaster", ReplyAction="http://tempuri.org/IUserBAL/SaveGroupMasterResponse")]
        System.Threading.Tasks.Task SaveGroupMasterAsync(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/InsertUsers", ReplyAction="http://tempuri.org/IUserBAL/InsertUsersResponse")]
        Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ InsertUsers(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/InsertUsers", ReplyAction="http://tempuri.org/IUserBAL/InsertUsersResponse")]
        System.Threading.Tasks.Task<Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ> InsertUsersAsync(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/UpdateUsers", ReplyAction="http://tempuri.org/IUserBAL/UpdateUsersResponse")]
        Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ UpdateUsers(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/UpdateUsers", ReplyAction="http://tempuri.org/IUserBAL/UpdateUsersResponse")]
        System.Threading.Tasks.Task<Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ> UpdateUsersAsync(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/SaveGroupProfile", ReplyAction="http://tempuri.org/IUserBAL/SaveGroupProfileResponse")]
        void SaveGroupProfile(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster[] obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/SaveGroupProfile", ReplyAction="http://tempuri.org/IUserBAL/SaveGroupProfileResponse")]
        System.Threading.Tasks.Task SaveGroupProfileAsync(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster[] obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/DeleteRole", ReplyAction="http://tempuri.org/IUserBAL/DeleteRoleResponse")]
        void DeleteRole(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/DeleteRole", ReplyAction="http://tempuri.org/IUserBAL/DeleteRoleResponse")]
        System.Threading.Tasks.Task DeleteRoleAsync(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadGroupMaster", ReplyAction="http://tempuri.org/IUserBAL/LoadGroupMasterResponse")]
        System.Data.DataSet LoadGroupMaster(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadGroupMaster", ReplyAction="http://tempuri.org/IUserBAL/LoadGroupMasterResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadGroupMasterAsync(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadGroupProfileDetailByGroupIDAndProfileID", ReplyAction="http://tempuri.org/IUserBAL/LoadGroupProfileDetailByGroupIDAndProfileIDResponse")]
        System.Data.DataSet LoadGroupProfileDetailByGroupIDAndProfileID(string GroupID, string ProfileID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadGroupProfileDetailByGroupIDAndProfileID", ReplyAction="http://tempuri.org/IUserBAL/LoadGroupProfileDetailByGroupIDAndProfileIDResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadGroupProfileDetailByGroupIDAndProfileIDAsync(string GroupID, string ProfileID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/SaveMenuSetup", ReplyAction="http://tempuri.org/IUserBAL/SaveMenuSetupResponse")]
        void SaveMenuSetup(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail[] lstObj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/SaveMenuSetup", ReplyAction="http://tempuri.org/IUserBAL/SaveMenuSetupResponse")]
        System.Threading.Tasks.Task SaveMenuSetupAsync(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail[] lstObj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/GetSessionIDByUserID", ReplyAction="http://tempuri.org/IUserBAL/GetSessionIDByUserIDResponse")]
        string GetSessionIDByUserID(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/GetSessionIDByUserID", ReplyAction="http://tempuri.org/IUserBAL/GetSessionIDByUserIDResponse")]
        System.Threading.Tasks.Task<string> GetSessionIDByUserIDAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadGroupProfileByProfileCode", ReplyAction="http://tempuri.org/IUserBAL/LoadGroupProfileByProfileCodeResponse")]
        System.Data.DataSet LoadGroupProfileByProfileCode(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadGroupProfileByProfileCode", ReplyAction="http://tempuri.org/IUserBAL/LoadGroupProfileByProfileCodeResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadGroupProfileByProfileCodeAsync(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUserbyProfileID", ReplyAction="http://tempuri.org/IUserBAL/LoadUserbyProfileIDResponse")]
        System.Data.DataSet LoadUserbyProfileID(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUserbyProfileID", ReplyAction="http://tempuri.org/IUserBAL/LoadUserbyProfileIDResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadUserbyProfileIDAsync(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/UserSessionUpdateCurrentTime", ReplyAction="http://tempuri.org/IUserBAL/UserSessionUpdateCurrentTimeResponse")]
        void UserSessionUpdateCurrentTime(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/UserSessionUpdateCurrentTime", ReplyAction="http://tempuri.org/IUserBAL/UserSessionUpdateCurrentTimeResponse")]
        System.Threading.Tasks.Task UserSessionUpdateCurrentTimeAsync(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUserHierachy", ReplyAction="http://tempuri.org/IUserBAL/LoadUserHierachyResponse")]
        System.Data.DataSet LoadUserHierachy(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUserHierachy", ReplyAction="http://tempuri.org/IUserBAL/LoadUserHierachyResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadUserHierachyAsync(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadSupervisorByProfileCodeUserID", ReplyAction="http://tempuri.org/IUserBAL/LoadSupervisorByProfileCodeUserIDResponse")]
        System.Data.DataSet LoadSupervisorByProfileCodeUserID(string ProfileCode, string UserId, string ParentID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadSupervisorByProfileCodeUserID", ReplyAction="http://tempuri.org/IUserBAL/LoadSupervisorByProfileCodeUserIDResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadSupervisorByProfileCodeUserIDAsync(string ProfileCode, string UserId, string ParentID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUserAccessTranfer", ReplyAction="http://tempuri.org/IUserBAL/LoadUserAccessTranferResponse")]
        System.Data.DataSet LoadUserAccessTranfer(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUserAccessTranfer", ReplyAction="http://tempuri.org/IUserBAL/LoadUserAccessTranferResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadUserAccessTranferAsync(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/GetSupervisorByUserID", ReplyAction="http://tempuri.org/IUserBAL/GetSupervisorByUserIDResponse")]
        System.Data.DataSet GetSupervisorByUserID(Lorrerex.eSolution.ePayroll.BO.UserProfile obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/GetSupervisorByUserID", ReplyAction="http://tempuri.org/IUserBAL/GetSupervisorByUserIDResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> GetSupervisorByUserIDAsync(Lorrerex.eSolution.ePayroll.BO.UserProfile obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/TranferSupervisor", ReplyAction="http://tempuri.org/IUserBAL/TranferSupervisorResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserSetupBO))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupUserProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserAccessProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserDepartment[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserDepartment))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        void TranferSupervisor(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/TranferSupervisor", ReplyAction="http://tempuri.org/IUserBAL/TranferSupervisorResponse")]
        System.Threading.Tasks.Task TranferSupervisorAsync(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadMasterUser", ReplyAction="http://tempuri.org/IUserBAL/LoadMasterUserResponse")]
        System.Data.DataSet LoadMasterUser(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadMasterUser", ReplyAction="http://tempuri.org/IUserBAL/LoadMasterUserResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadMasterUserAsync(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUsersBasicData", ReplyAction="http://tempuri.org/IUserBAL/LoadUsersBasicDataResponse")]
        System.Data.DataSet LoadUsersBasicData(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUsersBasicData", ReplyAction="http://tempuri.org/IUserBAL/LoadUsersBasicDataResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadUsersBasicDataAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUsersBasicDataByProfileAndGroup", ReplyAction="http://tempuri.org/IUserBAL/LoadUsersBasicDataByProfileAndGroupResponse")]
        System.Data.DataSet LoadUsersBasicDataByProfileAndGroup(string profileCode, string userGroup, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUsersBasicDataByProfileAndGroup", ReplyAction="http://tempuri.org/IUserBAL/LoadUsersBasicDataByProfileAndGroupResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadUsersBasicDataByProfileAndGroupAsync(string profileCode, string userGroup, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/SearchUsers", ReplyAction="http://tempuri.org/IUserBAL/SearchUsersResponse")]
        System.Data.DataSet SearchUsers(string profileCode, string userGroup, string searchUserId, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/SearchUsers", ReplyAction="http://tempuri.org/IUserBAL/SearchUsersResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> SearchUsersAsync(string profileCode, string userGroup, string searchUserId, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUserIdAndName", ReplyAction="http://tempuri.org/IUserBAL/LoadUserIdAndNameResponse")]
        System.Data.DataSet LoadUserIdAndName(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUserIdAndName", ReplyAction="http://tempuri.org/IUserBAL/LoadUserIdAndNameResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadUserIdAndNameAsync(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/UpdateMasterUser", ReplyAction="http://tempuri.org/IUserBAL/UpdateMasterUserResponse")]
        Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ UpdateMasterUser(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, bool isSync, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/UpdateMasterUser", ReplyAction="http://tempuri.org/IUserBAL/UpdateMasterUserResponse")]
        System.Threading.Tasks.Task<Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ> UpdateMasterUserAsync(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, bool isSync, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/InsertMasterUser", ReplyAction="http://tempuri.org/IUserBAL/InsertMasterUserResponse")]
        Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ InsertMasterUser(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, bool isSync, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/InsertMasterUser", ReplyAction="http://tempuri.org/IUserBAL/InsertMasterUserResponse")]
        System.Threading.Tasks.Task<Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ> InsertMasterUserAsync(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, bool isSync, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadCfgRoleByEmpNo", ReplyAction="http://tempuri.org/IUserBAL/LoadCfgRoleByEmpNoResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserSetupBO))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupUserProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserAccessProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserDepartment[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserDepartment))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserProfile))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        System.Data.DataSet LoadCfgRoleByEmpNo(string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadCfgRoleByEmpNo", ReplyAction="http://tempuri.org/IUserBAL/LoadCfgRoleByEmpNoResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> LoadCfgRoleByEmpNoAsync(string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/GetDepartmentByUserID", ReplyAction="http://tempuri.org/IUserBAL/GetDepartmentByUserIDResponse")]
        System.Data.DataSet GetDepartmentByUserID(string ProfileData, string UserID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/GetDepartmentByUserID", ReplyAction="http://tempuri.org/IUserBAL/GetDepartmentByUserIDResponse")]
        System.Threading.Tasks.Task<System.Data.DataSet> GetDepartmentByUserIDAsync(string ProfileData, string UserID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/TransferUserAccess", ReplyAction="http://tempuri.org/IUserBAL/TransferUserAccessResponse")]
        string TransferUserAccess(string UserID, string RoleID, string ProfileID, string TargetDbName, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/TransferUserAccess", ReplyAction="http://tempuri.org/IUserBAL/TransferUserAccessResponse")]
        System.Threading.Tasks.Task<string> TransferUserAccessAsync(string UserID, string RoleID, string ProfileID, string TargetDbName, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
    }
}
