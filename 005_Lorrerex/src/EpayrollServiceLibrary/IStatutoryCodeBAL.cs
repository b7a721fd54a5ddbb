/*
 * Declares the WCF contract for maintaining statutory codes and reading them by country, with an
 * AccessToken on every call. CodeExists returns a Boolean for a given code, which a caller can
 * check before Insert. LoadSingle fills the passed object in place.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using Lorrerex.eSolution.ePayroll.BO;
using System.Data;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IStatutoryCodeBAL
    {
        [OperationContract]
        DataSet LoadbyCountry(Country country, AccessToken accesstoken);

        /// <summary>
        /// Because the parameter is ref, the service's loaded copy is serialized back and replaces
        /// the caller's object.
        /// </summary>
        [OperationContract]
        void LoadSingle(ref StatutoryCode statutorycode, AccessToken accesstoken);

        [OperationContract]
        Boolean CodeExists(StatutoryCode statutorycode, AccessToken accesstoken);

        [OperationContract]
        void Insert(StatutoryCode statutorycode, AccessToken accesstoken);

        [OperationContract]
        void Update(StatutoryCode statutorycode, AccessToken accesstoken);

        [OperationContract]
        void Delete(StatutoryCode statutorycode, AccessToken accesstoken);

        /// <summary>
        /// Takes a whole list of codes in one call and returns their codes and descriptions
        /// together in one DataSet.
        /// </summary>
        [OperationContract]
        DataSet LoadCodeandDescriptionbyCodesandCountries(List<StatutoryCode> statutorycodes, AccessToken accesstoken);

        [OperationContract]
        List<Category> LoadAllTransValueByCountry(Country country, Query query, AccessToken accesstoken);
    }
}
