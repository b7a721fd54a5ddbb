/*
 * Declares a WCF service contract with one operation returning a decimal for a single Period and
 * Company, and two returning a DataSet for a list of periods and a table name; all three take a
 * Query and an AccessToken.
 */
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface ISalaryReconciliationBAL
    {
        [OperationContract]
        decimal GetRegularPaybyPeriod(Period period, Company company, Query query, AccessToken accesstoken);
        [OperationContract]
        DataSet OpenSalaryReconciliationbyStandard(List<Period> period, string tablename, Query query, AccessToken accesstoken);
        [OperationContract]
        DataSet OpenSalaryReconciliationbyLanscape(List<Period> period, string tablename, Query query, AccessToken accesstoken);
    }
}
