/*
 * Has two operations that each take a list of FlexReport entries and return ID and name data as a
 * DataSet; their names differ only by the User suffix.
 */
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface IFlexReportBAL
    {
        [OperationContract]
        DataSet LoadIDandNamebyListTypeandUser(List<FlexReport> flexreports, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadIDandNamebyListType(List<FlexReport> flexreports, AccessToken accesstoken);
    }
}
