/*
 * Declares a WCF service contract for maintaining prorated allowances. It counts and loads profile
 * rows, inserts, updates and deletes allowances, and saves effective dates for other codes.
 */
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface IProrateAllowanceBAL
    {
        [OperationContract] int SearchCount(Profile profile, AccessToken accesstoken);
        [OperationContract] DataSet LoadByRowRange(Profile profile, AccessToken accesstoken);
        [OperationContract] int Insert(Allowance allowance, AccessToken accesstoken);
        /// <summary>
        /// Update takes a single allowance together with a list of allowances.
        /// </summary>
        [OperationContract] int Update(Allowance allowobjpp, List<Allowance> allowlst, AccessToken accesstoken);
        [OperationContract] int Delete(Allowance allowance, AccessToken accesstoken);
        /// <summary>
        /// Because the Allowance is passed by ref, WCF sends the filled-in object back to the
        /// caller in the reply.
        /// </summary>
        [OperationContract] void LoadPayparaByProfileCode(ref Allowance allowance, AccessToken accesstoken);
        [OperationContract] Allowance LoadDataByID(Allowance obj, AccessToken accesstoken);
        [OperationContract] void SaveOtherCodeEffectiveDate(List<OtherCodeEffDate> code, AccessTokenDB accessToken);
    }
}
