/*
 * Declares the WCF service contract for periods: loads by year or years, leave set or employee
 * type, month and long-period text, the previous month, and inserting a period with its cycle and
 * employee type. Lookups return DataSet, String, Period or List<Period>.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Data;

using DataAccess;

using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IPeriodBAL
    {
        [OperationContract]
        DataSet LoadbyYear(Period period, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadbyYears(List<Period> periods, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadYear(AccessToken accesstoken);

        [OperationContract]
        Period GetLastMonth(Period period, AccessToken accesstoken);

        [OperationContract]
        DataSet BindDDLPeriod(Period period, AccessToken accesstoken);

        [OperationContract]
        String getLongPeriod(Period period, AccessToken accesstoken);

        [OperationContract]
        List<Period> PeriodInYearRange(Period startperiod, Period endperiod);

        [OperationContract]
        String GetMonth(String sMonth, AccessToken accesstoken);
      
        [OperationContract]
        DataSet LoadPeriodByLeaveSet(AccessToken accesstoken);

        [OperationContract]
        DataSet LoadPeriodByEmpType(String EmpType, AccessToken accesstoken);

        [OperationContract]
        void Insert(String Period, String Cycle, String EmpType, AccessToken accesstoken);

        
    }
}
