/*
 * Declares the client side of a remote user service as a WCF service contract: each operation
 * sends an access token and user, group, profile, menu or session data to the server, and gets
 * back a DataSet, an ERROR_OBJ, a string, an int or nothing. Callers reach the server through a
 * channel or proxy built on this interface, which holds no state; each operation takes its token
 * as an explicit argument. Every operation that takes BO.AccessToken declares a long list of known
 * types for the serializer, and none of the operations that take BO.AccessTokenDB declares any.
 * Login and ChangePassword pass their token by ref, so the reply overwrites the caller's variable.
 */
namespace Lorrerex.eSolution.ePayroll.Iras.UserService {
    /// <summary>
    /// ConfigurationName must match the contract attribute of the client endpoint in the
    /// application's configuration, or no endpoint is found for this contract when a channel is
    /// created. No Namespace, SessionMode or CallbackContract is set, so the WCF defaults apply,
    /// and the default namespace is also the prefix of every Action string below.
    /// GeneratedCodeAttribute marks the interface as emitted by the System.ServiceModel tooling, so
    /// hand edits may be overwritten if the service reference is regenerated. Every operation is
    /// request-reply and synchronous, so each call blocks its thread until the reply or a fault
    /// arrives.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(ConfigurationName="UserService.IUserBAL")]
    public interface IUserBAL {
        
        /// <summary>
        /// Sends the token and returns an int whose meaning the server decides. Because the token
        /// is passed by ref, WCF serializes it into the request and then assigns the copy
        /// deserialized from the reply back to the caller's variable. The caller therefore ends up
        /// holding a new AccessToken object, and any other reference to the old instance keeps the
        /// old values. The ServiceKnownType list that follows tells the DataContractSerializer
        /// which concrete types it may meet where this message holds a value typed as object or as
        /// a base class, such as values in a Dictionary&lt;string, object&gt;. A value of an
        /// unlisted type makes serialization throw.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/Login", ReplyAction="http://tempuri.org/IUserBAL/LoginResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserSetupBO))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupUserProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserAccessProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        int Login(ref Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        /// <summary>
        /// Takes the token by value and a Profile, and returns nothing. The caller learns of
        /// failure only through a fault, which WCF raises as an exception on the calling thread,
        /// and any change the server makes to the token is not sent back. The known-type list is
        /// Login's with AccessToken and User added at the end. AccessToken is already the declared
        /// type of the first parameter, so the addition that widens what the message may carry is
        /// User. The order of these attributes has no effect on serialization.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/UpdatePassword", ReplyAction="http://tempuri.org/IUserBAL/UpdatePasswordResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserSetupBO))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupUserProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserAccessProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessToken))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.User))]
        void UpdatePassword(Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken, Lorrerex.eSolution.ePayroll.BO.Profile profile);
        
        /// <summary>
        /// Returns a DataSet, which WCF sends with its schema, so the caller gets whatever tables
        /// and column names the server built and must read them by those names. The parameter name
        /// AccessObj differs from the token names used elsewhere, but it must stay as it is. In a
        /// wrapped SOAP body each parameter travels as an element named after the parameter, so
        /// renaming it, or renaming the method, breaks matching with the server even though the
        /// Action string stays the same.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadDistinctUsers", ReplyAction="http://tempuri.org/IUserBAL/LoadDistinctUsersResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserSetupBO))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupUserProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserAccessProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        System.Data.DataSet LoadDistinctUsers(Lorrerex.eSolution.ePayroll.BO.AccessToken AccessObj);
        
        /// <summary>
        /// Uses the same known types as UpdatePassword, with AccessToken and User listed first
        /// instead of last; order here does not matter. Unlike UpdatePassword, this operation takes
        /// the Profile first and the token second. Argument order is part of the wire format, so a
        /// caller copying code between the two must swap the arguments. The method name, including
        /// the notNON suffix, is also the operation name on the wire and must stay as it is.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadIDandNamebyProfileandGroupnotNON", ReplyAction="http://tempuri.org/IUserBAL/LoadIDandNamebyProfileandGroupnotNONResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessToken))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.User))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserSetupBO))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupUserProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserAccessProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        System.Data.DataSet LoadIDandNamebyProfileandGroupnotNON(Lorrerex.eSolution.ePayroll.BO.Profile profile, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        /// <summary>
        /// Has exactly the same signature as Login: a ref AccessToken and an int result. The server
        /// tells the two apart only by their Action and operation name. As with Login, the token in
        /// the caller's variable is replaced by the copy returned in the reply, so read any
        /// server-updated fields from that variable after the call, not from an earlier alias of
        /// it.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/ChangePassword", ReplyAction="http://tempuri.org/IUserBAL/ChangePasswordResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserSetupBO))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupUserProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserAccessProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        int ChangePassword(ref Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        /// <summary>
        /// Takes only an AccessTokenDB and declares no known types of its own. The serializer
        /// therefore accepts only the declared parameter types, plus any known types those types
        /// declare themselves. A large DataSet reply can exceed the maximum received message size
        /// of the client binding, which is set in configuration, and then the call fails with an
        /// exception.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadProfile", ReplyAction="http://tempuri.org/IUserBAL/LoadProfileResponse")]
        System.Data.DataSet LoadProfile(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        /// <summary>
        /// The three filter values are plain strings, so a null argument is sent as a nil element,
        /// and how the server filters on it is decided there. ProfileCode, ParentID and GroupID
        /// must be passed in this order. Swapping two of them compiles without any warning and
        /// silently changes the query.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUser", ReplyAction="http://tempuri.org/IUserBAL/LoadUserResponse")]
        System.Data.DataSet LoadUser(string ProfileCode, string ParentID, string GroupID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        /// <summary>
        /// Sends ProfileData and UserID as strings, followed by the token, and returns the server's
        /// DataSet. As with every operation here, the parameter names are the element names in the
        /// request, so their exact spelling and casing are part of the contract.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUserData", ReplyAction="http://tempuri.org/IUserBAL/LoadUserDataResponse")]
        System.Data.DataSet LoadUserData(string ProfileData, string UserID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        /// <summary>
        /// Returns nothing, and its string arguments come in the order UserID, ProfileID, GroupID.
        /// LoadGroupProfileDetailByGroupIDAndProfileID puts GroupID before ProfileID, so take care
        /// when passing the same variables to both. Period is a declared parameter here, so it
        /// needs no known-type entry for this operation.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/Delete", ReplyAction="http://tempuri.org/IUserBAL/DeleteResponse")]
        void Delete(string UserID, string ProfileID, string GroupID, Lorrerex.eSolution.ePayroll.BO.Period period, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        /// <summary>
        /// Sends one GroupProfileMaster and returns nothing. Whether the record is added or
        /// replaced is decided by the server, and the caller sees only success or a fault.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/SaveGroupMaster", ReplyAction="http://tempuri.org/IUserBAL/SaveGroupMasterResponse")]
        void SaveGroupMaster(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        /// <summary>
        /// Reports its outcome through the returned ERROR_OBJ, whose fields the server fills in. A
        /// fault still arrives as an exception, so callers have to handle both the returned object
        /// and exceptions.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/InsertUsers", ReplyAction="http://tempuri.org/IUserBAL/InsertUsersResponse")]
        Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ InsertUsers(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        /// <summary>
        /// Has the same parameters and return type as InsertUsers. Only the Action and operation
        /// name route the call to the update path, so calling the wrong one of the pair still
        /// compiles.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/UpdateUsers", ReplyAction="http://tempuri.org/IUserBAL/UpdateUsersResponse")]
        Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ UpdateUsers(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        /// <summary>
        /// Takes an array of GroupProfileMaster that is serialized as a list. A null array and an
        /// empty array are sent differently, and the server may treat them differently. Replacing
        /// the array with another collection type on the client also changes the shape of the
        /// message.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/SaveGroupProfile", ReplyAction="http://tempuri.org/IUserBAL/SaveGroupProfileResponse")]
        void SaveGroupProfile(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster[] obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        /// <summary>
        /// Identifies the role to remove by a whole GroupProfileMaster object rather than by key
        /// strings, so the caller has to fill in at least whichever fields the server reads.
        /// Returns nothing.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/DeleteRole", ReplyAction="http://tempuri.org/IUserBAL/DeleteRoleResponse")]
        void DeleteRole(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        /// <summary>
        /// Filters group masters by ProfileCode and returns a DataSet; the meaning of an empty or
        /// null code is up to the server.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadGroupMaster", ReplyAction="http://tempuri.org/IUserBAL/LoadGroupMasterResponse")]
        System.Data.DataSet LoadGroupMaster(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        /// <summary>
        /// Takes GroupID before ProfileID, the reverse of the order Delete uses. The returned
        /// detail rows are the GroupProfileDetail data that SaveMenuSetup writes back.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadGroupProfileDetailByGroupIDAndProfileID", ReplyAction="http://tempuri.org/IUserBAL/LoadGroupProfileDetailByGroupIDAndProfileIDResponse")]
        System.Data.DataSet LoadGroupProfileDetailByGroupIDAndProfileID(string GroupID, string ProfileID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        /// <summary>
        /// Sends an array of GroupProfileDetail and returns nothing. As with SaveGroupProfile, a
        /// null array and an empty one are distinct on the wire.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/SaveMenuSetup", ReplyAction="http://tempuri.org/IUserBAL/SaveMenuSetupResponse")]
        void SaveMenuSetup(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail[] lstObj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        /// <summary>
        /// Takes a Dictionary&lt;string, object&gt; and returns a string. The dictionary is
        /// serialized as key-value entries, and each value is written with its runtime type. This
        /// operation declares no known types, so a value of a custom type must be known to the
        /// serializer some other way, or serialization throws; primitive values are handled by
        /// default. The token parameter here is named accessTokenDB, which is its wire name.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/GetSessionIDByUserID", ReplyAction="http://tempuri.org/IUserBAL/GetSessionIDByUserIDResponse")]
        string GetSessionIDByUserID(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        /// <summary>
        /// Loads group profiles for one ProfileCode. It has the same parameter list as
        /// LoadGroupMaster, LoadUserbyProfileID, LoadUserHierachy and LoadMasterUser, so the
        /// compiler cannot catch a call made to the wrong one.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadGroupProfileByProfileCode", ReplyAction="http://tempuri.org/IUserBAL/LoadGroupProfileByProfileCodeResponse")]
        System.Data.DataSet LoadGroupProfileByProfileCode(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        /// <summary>
        /// Despite its name, the parameter is ProfileCode; keep that name, because it is the
        /// element name the server matches on.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUserbyProfileID", ReplyAction="http://tempuri.org/IUserBAL/LoadUserbyProfileIDResponse")]
        System.Data.DataSet LoadUserbyProfileID(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        /// <summary>
        /// Returns nothing but is still request-reply, so each call waits for a full round trip
        /// before returning. Called often, for example on every user action, this latency adds up.
        /// The same rule as GetSessionIDByUserID applies to custom-typed values in the dictionary.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/UserSessionUpdateCurrentTime", ReplyAction="http://tempuri.org/IUserBAL/UserSessionUpdateCurrentTimeResponse")]
        void UserSessionUpdateCurrentTime(System.Collections.Generic.Dictionary<string, object> param, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessTokenDB);
        
        /// <summary>
        /// Returns a DataSet for one ProfileCode. The method name is spelled LoadUserHierachy, and
        /// that spelling is also the operation name the server expects.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUserHierachy", ReplyAction="http://tempuri.org/IUserBAL/LoadUserHierachyResponse")]
        System.Data.DataSet LoadUserHierachy(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        /// <summary>
        /// Takes ProfileCode, UserId and ParentID, in that order, followed by the token. Note the
        /// casing of UserId here against UserID in other operations; each is the exact element name
        /// for its own operation.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadSupervisorByProfileCodeUserID", ReplyAction="http://tempuri.org/IUserBAL/LoadSupervisorByProfileCodeUserIDResponse")]
        System.Data.DataSet LoadSupervisorByProfileCodeUserID(string ProfileCode, string UserId, string ParentID, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        /// <summary>
        /// Sends a whole UserSetupBO as the query input and returns a DataSet. Which fields of the
        /// object the server reads is not visible here.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUserAccessTranfer", ReplyAction="http://tempuri.org/IUserBAL/LoadUserAccessTranferResponse")]
        System.Data.DataSet LoadUserAccessTranfer(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        /// <summary>
        /// Sends a UserProfile with an AccessTokenDB and returns a DataSet. Unlike
        /// TranferSupervisor, it uses the DB token type and declares no known types.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/GetSupervisorByUserID", ReplyAction="http://tempuri.org/IUserBAL/GetSupervisorByUserIDResponse")]
        System.Data.DataSet GetSupervisorByUserID(Lorrerex.eSolution.ePayroll.BO.UserProfile obj, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        /// <summary>
        /// Takes the AccessToken type rather than AccessTokenDB, and therefore carries the same
        /// known-type list as Login, including UserSetupBO and Dictionary&lt;string, object&gt;. It
        /// returns nothing, so a completed call means only that no fault came back. The method name
        /// TranferSupervisor is the wire operation name and must keep its spelling.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/TranferSupervisor", ReplyAction="http://tempuri.org/IUserBAL/TranferSupervisorResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserSetupBO))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupUserProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserAccessProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        void TranferSupervisor(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
        
        /// <summary>
        /// Loads master users for one ProfileCode. It is the read side of InsertMasterUser and
        /// UpdateMasterUser.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadMasterUser", ReplyAction="http://tempuri.org/IUserBAL/LoadMasterUserResponse")]
        System.Data.DataSet LoadMasterUser(string ProfileCode, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        /// <summary>
        /// Takes nothing but the token, so any scoping of the rows comes from the token or from the
        /// server itself.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUsersBasicData", ReplyAction="http://tempuri.org/IUserBAL/LoadUsersBasicDataResponse")]
        System.Data.DataSet LoadUsersBasicData(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        /// <summary>
        /// Its parameter names start with lowercase letters, unlike most operations here. Element
        /// names are case-sensitive, so profileCode and userGroup must keep exactly this casing to
        /// match the server.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUsersBasicDataByProfileAndGroup", ReplyAction="http://tempuri.org/IUserBAL/LoadUsersBasicDataByProfileAndGroupResponse")]
        System.Data.DataSet LoadUsersBasicDataByProfileAndGroup(string profileCode, string userGroup, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        /// <summary>
        /// Adds searchUserId to the same profile and group filters as
        /// LoadUsersBasicDataByProfileAndGroup. How the server matches the search value, exactly or
        /// by pattern, is not shown here.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/SearchUsers", ReplyAction="http://tempuri.org/IUserBAL/SearchUsersResponse")]
        System.Data.DataSet SearchUsers(string profileCode, string userGroup, string searchUserId, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        /// <summary>
        /// Takes only the token and returns a DataSet of user IDs and names built by the server.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadUserIdAndName", ReplyAction="http://tempuri.org/IUserBAL/LoadUserIdAndNameResponse")]
        System.Data.DataSet LoadUserIdAndName(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accessToken);
        
        /// <summary>
        /// Returns an ERROR_OBJ like UpdateUsers, but adds a bool isSync. A bool is a value type,
        /// so it is always sent, and leaving it unset on the caller's side still sends false.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/UpdateMasterUser", ReplyAction="http://tempuri.org/IUserBAL/UpdateMasterUserResponse")]
        Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ UpdateMasterUser(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, bool isSync, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        /// <summary>
        /// Has exactly the same signature as UpdateMasterUser, including isSync, so only the
        /// operation name and Action separate inserting from updating.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/InsertMasterUser", ReplyAction="http://tempuri.org/IUserBAL/InsertMasterUserResponse")]
        Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ InsertMasterUser(Lorrerex.eSolution.ePayroll.BO.UserSetupBO obj, bool isSync, Lorrerex.eSolution.ePayroll.BO.AccessTokenDB accesstoken);
        
        /// <summary>
        /// Looks up roles by an employee number string, EmpNo, and takes the AccessToken type,
        /// which is why it repeats Login's known-type list. Like the other AccessToken operations,
        /// it sends the token by value, so the server's view of the token never flows back to the
        /// caller.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IUserBAL/LoadCfgRoleByEmpNo", ReplyAction="http://tempuri.org/IUserBAL/LoadCfgRoleByEmpNoResponse")]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Password))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Allowance))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Code))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Category))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Cycle))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Period))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Country))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ESetup0))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.FormulaCode))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ImportTransaction))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportCodeMaster))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CustomSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employee))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Address))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Company))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountry))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.CompanyCountryLock))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Statutory))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.StatutoryCode))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Bank))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Monetary))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Calendar))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeMisc))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.EmployeeCostCentre))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Query))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ReportUtility))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Employment))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayGroup))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayType))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.TDetail))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.THeader))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Mvc))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PasswordSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaDayRate))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaOverTime))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaRestDay))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.PayparaShift))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.SystemSetting))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.AccessTokenDB))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserSetupBO))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupUserProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.Role))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserAccessProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.UserProfile))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.ERROR_OBJ))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileMaster[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail[]))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(Lorrerex.eSolution.ePayroll.BO.GroupProfileDetail))]
        [global::System.ServiceModel.ServiceKnownTypeAttribute(typeof(System.Collections.Generic.Dictionary<string, object>))]
        System.Data.DataSet LoadCfgRoleByEmpNo(string EmpNo, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
    }
}
