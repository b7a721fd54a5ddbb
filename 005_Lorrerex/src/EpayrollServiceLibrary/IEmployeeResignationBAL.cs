/*
 * Exposes one WCF operation that returns a resignation DataSet built from a cycle, period, query,
 * employee list and report settings.
 */
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    /// <summary>
    /// No access modifier is given, so the interface is internal by default.
    /// </summary>
    [ServiceContract]
    interface IEmployeeResignationBAL
    {
        [OperationContract]
        DataSet LoadData(Cycle cycle , Period period , Query query , List<Employee> emplst , ReportUtility reportUtil , AccessToken accesstoken);
    }
}
