/*
 * Declares the WCF service contract for a payroll run. GetQueryDetails and InitializeData work on
 * a PayrollRunUtility, Process on a PayrollRunner, and the last two report a bool.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

using DataAccess;

using Lorrerex.eSolution.ePayroll.BO;


namespace EpayrollServiceLibrary
{
    [ServiceContract()]
    interface IPayrollRunBAL
    {
        [OperationContract()]
        void GetQueryDetails(PayrollRunUtility PayrollUtilObj, AccessToken AccessToken);


        [OperationContract()]
        bool InitializeData(PayrollRunUtility PayrollUtilObj, AccessToken AccessToken);

        [OperationContract()]
        bool Process(PayrollRunner PayrollRunObj, AccessToken AccessToken);
    }
}
