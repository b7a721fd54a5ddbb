/*
 * Declares the WCF service contract for KET reporting, with read operations that each take a
 * period and a cycle and return employee, pay-group, leave, allowance, termination or contribution
 * data. Most operations take a DbConnect; GetEntitledEmployee, GetKETInformationList and
 * GetDataSetForKETInformation take a DbToken.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.InterfaceReport.BusinessLogic.KETObjectLayer;

namespace Lorrerex.eSolution.InterfaceReport.Application.KET
{
    /// <summary>
    /// WCF exposes only members marked OperationContract, and every parameter and return type must
    /// be serializable by WCF to cross the service boundary.
    /// </summary>
    [ServiceContract()]
    public interface IKETSERVICE    
    {
        /// <summary>
        /// The three query strings reach the implementation unchanged; this contract gives them no
        /// meaning.
        /// </summary>
        [OperationContract()]
		System.Data.DataTable GetEntitledEmployee(string period, string cycle, DbToken token, string xQuery, string uQuery, string wQuery);
        [OperationContract()]
        List<Code> GetCODEINFO(string period, string cycle, DbConnect dbconn);
        [OperationContract()]
        EmployeeInfo GetEmployeeInfoByEmpNo(string period, string cycle, DbConnect dbconn, string empno);
        /// <summary>
        /// EmployeeInfo is the type GetEmployeeInfoByEmpNo returns, so that result can be passed
        /// here.
        /// </summary>
        [OperationContract()]
        PayGroupMaster GetPayGroupMasterByYear(string period, string cycle, DbConnect dbconn, EmployeeInfo EmployeeInfo);
        [OperationContract()]
        List<PayGroupDetails> GetPayGroupDetailsByYear(string period, string cycle, DbConnect dbconn, EmployeeInfo EmployeeInfo);
        [OperationContract()]
        EmployeeCareer GetEmployeeCarrerByEmpNo(string period, string cycle, DbConnect dbconn, string empno);
        [OperationContract()]
        List<EmployeeLeaveEntitlement> GetLeaveInfoByEmpNo(string period, string cycle, DbConnect dbconn, string empcode);
        [OperationContract()]
        List<EmployeeAllowance> GetEmployeeAllowanceByEmpNo(string period, string cycle, DbConnect dbconn, string empcode);
        [OperationContract()]
        EmployeeTermination GetTerminationByEmpNo(string period, string cycle, DbConnect dbconn, string empno);
        [OperationContract()]
        List<FixedAllowanceDeductionPerPeriod> GetFixedAllowancePerSalaryPeriod(string period, string cycle, DbConnect dbconn, string empcode);
        [OperationContract()]
        List<FixedAllowanceDeductionPerPeriod> GetFixedDeductionPerSalaryPeriod(string period, string cycle, DbConnect dbconn, string empcode);
        /// <summary>
        /// A yes-or-no answer for one employee in the given period and cycle.
        /// </summary>
        [OperationContract()]
        bool GetCPF_Contribution_Payable(string period, string cycle, DbConnect dbconn, string empno);
        /// <summary>
        /// Takes a list of employee numbers, so many employees are handled in one call.
        /// </summary>
        [OperationContract()]
        List<EmployeeKetInfo> GetKETInformationList(string period, string cycle, DbToken token, List<string> empNolist);
        /// <summary>
        /// IncludeLogo is a plain flag the implementation reads when building the DataSet.
        /// </summary>
        [OperationContract()]
        DataSet GetDataSetForKETInformation(string period, string cycle, DbToken token, List<string> empNolist, Boolean IncludeLogo);
    }
}
