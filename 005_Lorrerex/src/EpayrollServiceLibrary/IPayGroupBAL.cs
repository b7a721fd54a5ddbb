/*
 * Declares the WCF service contract for pay groups: loading masters and weekly settings by pay
 * group, year or employee, generating employee details, and saving weekly updates as lists.
 * Several loads return List<PayGroup> rather than DataSet.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;


using DataAccess;

using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IPayGroupBAL
    {
        [OperationContract]
        void LoadPayGroupMasterByPayGroupAndYear(ref PayGroup paygroup, AccessToken accesstoken);

        [OperationContract]
        void GenerateEmployeePayGroupDetails(PayGroup paygroup, AccessToken accesstoken);

        [OperationContract]
        void UpdatePayGroupWeekly(List<PayGroup> listObj, AccessToken accesstoken);

        [OperationContract]
        List<PayGroup> LoadAllDataByPayGroupAndYear(PayGroup paygroup, AccessToken accesstoken);

        [OperationContract]
        List<PayGroup> LoadPayGroupByYear(Period period, AccessToken accesstoken);

        [OperationContract]
        List<PayGroup> LoadWeeklySettingByEmpNo(PayGroup paygroup, AccessToken accesstoken);

        [OperationContract]
        double TotalWorkingDaysByEmpNoAndDate(PayGroup obj, AccessToken accesstoken);

        [OperationContract]
        bool GetPayGroupDatebyPaygroupandPeriod(ref PayGroup paygroup, AccessToken accesstoken);

        [OperationContract]
        void UpdatePayGroupWeekly2(List<PayGroup> listObj, AccessToken accesstoken);
    }
}
