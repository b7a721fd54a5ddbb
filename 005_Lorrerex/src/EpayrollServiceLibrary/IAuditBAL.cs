/*
 * Declares the WCF service contract for audit data: queries that return DataSets for audit trails,
 * approvals and reports, and operations that write audit headers and details. Every call carries
 * an access token; the workflow group takes AccessTokenDB while the rest take AccessToken. Writes
 * take a single Audit or a List of detail or approval objects. The approval queries filter by
 * plain strings for users, employees, statuses and actions, and the report ones add DateTime
 * ranges.
 */
using System;
using System.Data;
using System.Collections.Generic;
using EpayrollServiceLibrary;
using System.ServiceModel;
using ePayroll = Lorrerex.eSolution.ePayroll;

namespace EpayrollServiceLibrary
{
    [ServiceContract()]
    interface IAuditBAL
    {
        /// <summary>
        /// sOption is a free string next to the query object; the contract places no limit on its
        /// values.
        /// </summary>
        [OperationContract()]
        DataSet GetAuditBank(ePayroll.BO.Query QueryObj, string sOption, ePayroll.BO.AccessToken AccessObj);

        [OperationContract()]
        DataSet GetAuditRegular(ePayroll.BO.Query QueryObj, ePayroll.BO.AccessToken AccessObj);

        [OperationContract()]
        DataSet GetAuditUserPass(ePayroll.BO.Query QueryObj, ePayroll.BO.AccessToken AccessObj);

        [OperationContract()]
        DataSet GetINCOTextFile(ePayroll.BO.IncoCalc obj, ePayroll.BO.AccessToken AccessObj);

        /// <summary>
        /// Declared void without IsOneWay, so WCF still waits for the reply and passes any fault
        /// back to the caller.
        /// </summary>
        [OperationContract()]
        void DeleteIncoNotCurrentPeriod(ePayroll.BO.IncoCalc obj, ePayroll.BO.AccessToken AccessObj);

        #region audit for activecentral system
        [OperationContract()]
        void InsertAuditMain(ePayroll.BO.Audit audit, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        DataSet BindAuditDetail(ePayroll.BO.AccessToken accesstoken, ePayroll.BO.Query query, ePayroll.BO.ReportUtility reportUtil);

        /// <summary>
        /// Takes a whole list, so a batch of detail rows travels in a single message.
        /// </summary>
        [OperationContract()]
        void InsertAuditDetailsLORREVEX(ePayroll.BO.AccessToken accesstoken, List<ePayroll.BO.ReportUtility> listObj);
        #endregion

        #region work flow management
        /// <summary>
        /// Uses AccessTokenDB rather than AccessToken, so clients need the other token type for
        /// this group.
        /// </summary>
        [OperationContract()]
        DataSet GetAuditHeader(ePayroll.BO.AccessTokenDB accesstoken, ePayroll.BO.AuditMainHeader obj);

        [OperationContract()]
        DataSet GetAuditDetail(ePayroll.BO.AccessTokenDB accesstoken, ePayroll.BO.AuditMainHeader obj);

        [OperationContract()]
        void UpdateAuditDetailsLORREVEX(ePayroll.BO.AccessTokenDB accesstoken, List<ePayroll.BO.Audit> listObj);

        /// <summary>
        /// UserId, EmpNo and IsApproved travel as strings; IsStandIn is the only typed flag.
        /// </summary>
        [OperationContract()]
        DataSet GetAuditDetailForApproval(string UserId, string EmpNo , string IsApproved , bool IsStandIn, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        DataSet LoadAuditDetails(string EmpNo, string ApproveStatus, string LastActionBy, ePayroll.BO.AccessToken accesstoken);
        #endregion

        #region custom approval
        [OperationContract()]
        DataSet GetEmployesByApprovals(string UserId, string QueryAll, string ApprovalStatus, bool IsStandIn, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        void UpdateAuditHeaderDetails(List<ePayroll.BO.AuditHeaderApproval> listObj, ePayroll.BO.AccessToken accessToken);

        [OperationContract()]
        DataSet LoadAppprovalSetupByCompanyCode(string CompanyCode, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        void UpdateAuditApproval(List<ePayroll.BO.AuditApproval> listObj, ePayroll.BO.AccessToken accessToken);

        /// <summary>
        /// Each filter arrives as one string beside a DateTime range.
        /// </summary>
        [OperationContract()]
        DataSet LoadApprovalDataForReport(string Users, DateTime dFromDate, DateTime dToDate, string Employees
            , string ApprovaedStatuss, string Actions, ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        DataSet LoadUserByCondition(DateTime dFromDate, DateTime dToDate, string ApprovaedStatuss, string Actions
            , ePayroll.BO.AccessToken accesstoken);

        [OperationContract()]
        DataSet LoadEmployeeByCondition(string QueryAll, string Users, DateTime dFromDate, DateTime dToDate, string ApprovaedStatuss, string Actions
            , ePayroll.BO.AccessToken accesstoken);
        #endregion
    }
}
