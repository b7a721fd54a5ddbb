/*
 * Declares the WCF contract for statutory settings. It covers company statutory values, income tax
 * records held as Cfund objects, EPF tables filtered by an age range, other rate tables, and
 * dropdown lookups. Loads return lists, DataTables or DataSets, and changes are sent back as lists
 * through Update or UpdateIncomeTax. Most operations take an AccessToken, while the dropdown and
 * various-fields lookups take an AccessTokenDB.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using Lorrerex.eSolution.ePayroll.BO;
using System.Data;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IStatutoryBAL
    {
        [OperationContract]
        void CheckCompanyAndUpdateStatutory(Country country, AccessToken accesstoken);

        /// <summary>
        /// Company is passed by ref, and WCF serializes a ref parameter in both directions, so the
        /// object filled by the service replaces the caller's copy when the reply arrives.
        /// </summary>
        [OperationContract]
        void LoadbyCompany(ref Company company, AccessToken accesstoken);

        /// <summary>
        /// Like LoadbyCompany, this passes the statutory object by ref, so the loaded values come
        /// back into the caller's variable.
        /// </summary>
        [OperationContract]
        void LoadTransValuebyCompanyandStatutoryCode(ref Statutory statutory, AccessToken accesstoken);

        [OperationContract]
        void UpdateTransValuebyCompanyandStatutoryCodeandCountry(Company company, AccessToken accesstoken);

        [OperationContract]
        List<Cfund> LoadAllIncomeTax(Cfund fund, AccessToken accesstoken);

        [OperationContract]
        void InsertIncomeTax(Cfund fund, AccessToken accesstoken);

        [OperationContract]
        void UpdateIncomeTax(List<Cfund> lstfund, AccessToken accesstoken);

        [OperationContract]
        void DeleteIncomeTax(Cfund fund, AccessToken accesstoken);

        /// <summary>
        /// Filter values are carried in a Dictionary of object, so each value's runtime type must
        /// be known to the serializer, or the call fails while the message is being built.
        /// </summary>
        [OperationContract]
        List<Statutory> LoadListddlAge(AccessToken accesstoken, Dictionary<string, Object> param);

        [OperationContract]
        List<Statutory> LoadListddlAgeByClassName(AccessToken accesstoken, Dictionary<string, Object> param, string CLASSNAME);

        [OperationContract]
        List<Statutory> LoadEPF(AccessToken accesstoken, string AGERANGE, Dictionary<string, Object> param);

        [OperationContract]
        List<Statutory> LoadEPFByClassName(AccessToken accesstoken, string AGERANGE, Dictionary<string, Object> param, string CLASSNAME);

        [OperationContract]
        List<Statutory> LoadSDF(AccessToken accesstoken, string PERIOD);

        [OperationContract]
        List<Statutory> LoadPAYPARA1(AccessToken accesstoken);

        [OperationContract]
        List<Statutory> LoadSocso(AccessToken accesstoken);

        /// <summary>
        /// The target table is chosen by the tablename string sent with the list, not by separate
        /// operations, and the list's rows must match that table.
        /// </summary>
        [OperationContract]
        void Update(List<Statutory> listobj, AccessToken accesstoken, string tablename, string PERIOD);

        [OperationContract]
        List<StatutoryEntity_for_ddl> Statutory_Select_for_ddl(AccessTokenDB accesstokendb, Dictionary<string, Object> param);

        [OperationContract]
        List<StatutoryEntity_for_ddl> GetByTransType(AccessTokenDB accesstokendb, Dictionary<string, Object> param);

        [OperationContract]
        List<StatutoryEntity_for_ddl> Statutory_Select_for_ddl_ALL(AccessTokenDB accesstokendb, Dictionary<string, Object> param);

        [OperationContract]
        DataTable Statutory_Get_Various_Fields(AccessTokenDB accesstokendb);

        [OperationContract]
        DataTable Statutory_Get_Various_Fields_By_Param(AccessTokenDB accesstokendb, Dictionary<string, Object> param);

        [OperationContract]
        DataSet LoadEis(AccessToken accesstoken);

        [OperationContract]
        DataSet LoadPcb(AccessToken accesstoken, Dictionary<string, Object> param);

        [OperationContract]
        DataSet LoadIncomeTax2024(string Year, string InCateGory, AccessToken accesstoken);

    }
}
