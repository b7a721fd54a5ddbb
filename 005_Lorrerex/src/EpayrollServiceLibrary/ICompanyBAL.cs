/*
 * Declares the WCF service contract for company records: lookups that return lists, DataSets or
 * strings, existence checks that return Boolean, and insert, update and delete calls. Several
 * operations take a Company or SystemSetting by ref. WCF sends that value in the request and sends
 * it back in the reply, replacing the caller's variable with the service's copy. Every operation
 * takes an AccessToken or AccessTokenDB, and no two methods share a name, so no operation needs an
 * explicit Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface ICompanyBAL
    {
        #region "LoadCode"
        [OperationContract]
        List<Company> LoadCode(AccessToken accesstoken);        
        #endregion

        #region "LoadSingle"
        /// <summary>
        /// The ref Company is both input and output. Changes the service makes to its copy reach
        /// the caller only because the parameter is ref; with a plain parameter they would be lost.
        /// </summary>
        [OperationContract]
        void LoadSingleCompanyandAddress(ref Company company, AccessToken accesstoken);
        #endregion

        #region "Existence"

        [OperationContract]
        Boolean CodeExists(Company company, AccessToken accesstoken);

        [OperationContract]
        bool NameSameCodeDifferentExists(Company company, AccessToken accesstoken);

        [OperationContract]
        Boolean NameExists(Company company, AccessToken accesstoken);

        #endregion

        #region "CODE UPDATE FUNCTIONS"
        [OperationContract]
        void Insert(Company company, AccessToken accesstoken);

        [OperationContract]
        void Update(Company company, AccessToken accesstoken);

        [OperationContract]
        void Delete(Company company, AccessToken accesstoken);

        [OperationContract]
        Boolean ContainsEmployee(Company company, AccessToken accesstoken);

        #endregion

        #region "Company Code Dropdownlist. (Exclude None)"

        [OperationContract]
        DataSet LoadCodeandNamebyCountryCodeWithoutNone(Company company, AccessToken accesstoken);

        #endregion

        #region "Company Code Dropdownlist. By Query"

        [OperationContract]
        DataSet LoadCodeandNamebyQuery(Query query, AccessToken accesstoken);

        #endregion

        [OperationContract]
        DataSet InitializeReportPagebyCompany(Company company, Query query, AccessToken accesstoken);

        #region "Load Single Name And Registration Number"
        [OperationContract]
        String LoadNamebyCode(Company company, AccessToken accesstoken);

        [OperationContract]
        String LoadRegistrationNumberbyCode(Company company, AccessToken accesstoken);
        #endregion

        #region "Load Code and Name"
        [OperationContract]
        DataSet LoadCodeandName(AccessToken accesstoken);
        #endregion
        
        #region "Load Company Code and Name"

        [OperationContract]
        DataSet LoadCompanyCodeAndNameByCountryAndProfileCode(Profile profile, AccessToken accesstoken);

        #endregion

        #region "Load Web URL"

        [OperationContract]
        DataSet LoadNameandWebsitebyEmployeeCode(Employee employee, AccessToken accesstoken);
        #endregion

        #region "Load Employer Name, Address 1 2 3 and Postal Code printed on Mail House Form"

        [OperationContract]
        DataSet LoadNameandAddress123andPostalCodebyCompanyandAddressType(Company company, AccessToken accesstoken);
        #endregion

        #region "Update SystemSetting Info after changing Company"
        /// <summary>
        /// Only sysObj is ref, so changes to it come back in the reply, while the Company argument
        /// travels one way.
        /// </summary>
        [OperationContract]
        void LoadCompanyDefaultSetting(ref SystemSetting sysObj, Company company, AccessToken accesstoken);
        #endregion

        #region Distinct Company Code from Employee
        [OperationContract]
        List<Code> LoadDisticntCompanyCodeFromEmployeeByQuery(Query query, AccessToken accesstoken);
        #endregion

        #region Load Address 1 and 2

        /// <summary>
        /// The ref parameter again carries the Company out and back, so fields set by the service
        /// replace those in the caller's object.
        /// </summary>
        [OperationContract]
        void LoadAddress1AndAddress2AndEmailandPhoneNumber(ref Company company, AccessToken accesstoken);

        #endregion

        #region "InsertDefaultINDOStatutory"

        [OperationContract]
        void InsertDefaultINDOStatutory(Cfund obj, AccessToken accesstoken);

        #endregion

        #region "GET COMPANIES ON ENTITY BASIS"
        /// <summary>
        /// This group takes AccessTokenDB instead of AccessToken and returns CompaniesEntity lists
        /// rather than DataSets.
        /// </summary>
        [OperationContract]
        List<CompaniesEntity> GetAll(AccessTokenDB accessTokenDB);

        /// <summary>
        /// The Dictionary values are typed as object, so each value's runtime type must be known to
        /// the data contract serializer, or the request cannot be serialized.
        /// </summary>
        [OperationContract]
        List<CompaniesEntity> GetByCompanyCode(AccessTokenDB accessTokenDB, Dictionary<string, object> param);

        [OperationContract]
        List<CompaniesEntity> GetCompanyCodeAndNameJoinEmp(AccessTokenDB accessTokenDB);

        [OperationContract]
        void DeleteCompanyLogo(String CompanyCode, AccessToken accesstoken);      
        #endregion

        #region LoadCode

        /// <summary>
        /// The ds prefix keeps this DataSet variant from sharing the name LoadCode with the
        /// List-returning operation above, which WCF would reject.
        /// </summary>
        [OperationContract]
        DataSet dsLoadCode(Profile obj, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadAllCompany(AccessToken accessToken);

        #endregion
    }
}
