/*
 * Declares a WCF service contract for setup data: a setup parameter string, Inactive records and
 * their termination, wage setup and a logic master DataSet. Every operation takes an AccessToken
 * as its last parameter.
 */
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface ISetupBAL
    {
        [OperationContract]
        string LoadSetupParam(ESetup0 eSetup0, AccessToken accesstoken);
        [OperationContract]
        System.Collections.Generic.List<Inactive> LoadInactive(AccessToken accesstoken);
        [OperationContract]
        Inactive LoadInactiveByID(int ID, AccessToken accesstoken);
        /// <summary>
        /// The whole list is sent in one request message, so a large list is bounded by the
        /// binding's maximum message size.
        /// </summary>
        [OperationContract]
        void UpdateInactive(System.Collections.Generic.List<Inactive> listobj, AccessToken accesstoken);
        [OperationContract]
        System.Data.DataSet LoadTerminateInactive(Query query, Inactive obj, AccessToken accesstoken);
        [OperationContract]
        void TerminateInactiveStaff(Inactive Inobj, System.Collections.Generic.List<EmployeeNN> lstempObj, AccessToken accesstoken);
        [OperationContract]
        DataSet GetOccupationAndWageMatrix(WageHeader obj, AccessToken accesstoken);
        /// <summary>
        /// Sends a list of WageHeader objects together with one TenureAdjustment in a single call.
        /// </summary>
        [OperationContract]
        void SaveWageSetup(System.Collections.Generic.List<WageHeader> listH, TenureAdjustment obj, AccessToken accesstoken);
        [OperationContract]
        DataSet GetLogicMaster(AccessToken accesstoken);
    }
}
