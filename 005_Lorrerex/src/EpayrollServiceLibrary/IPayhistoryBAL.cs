/*
 * Declares a WCF contract with one operation that returns payroll history as a DataSet. Its inputs
 * are a single period, cycle and company, lists of periods, employees, departments and cost
 * centres, a ReportUtility and a Query.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Data;

using DataAccess;

using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IPayhistoryBAL
    {
       
        [OperationContract]
        DataSet LoadData(Period period, Cycle cycle, Company company, List<Period> periodlst, List<Employee> emplst,
            List<Department> deplst, List<CostCentre> costcentrelst, ReportUtility reportUtil, Query query, AccessToken accesstoken);

    }
}
