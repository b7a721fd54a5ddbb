/*
 * Exposes one WCF operation that returns a CPF max excess report, as a DataSet, for a Period.
 */
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.BAL;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IYTDEmployeeBAL
    {
		[OperationContract]
		DataSet LoadCPFMaxExcessReport ( Period PeriodObj , AccessToken AccessObj );
	}
}
