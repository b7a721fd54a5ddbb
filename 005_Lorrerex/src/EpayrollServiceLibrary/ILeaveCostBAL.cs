/*
 * Declares the WCF contract for leave-cost reporting: formula and report-format lookups, a data
 * load filtered by many business objects, and a leave and bonus accrual report.
 */
using System.Data;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.DAL;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface ILeaveCostBAL
    {
        [OperationContract]
        System.Data.DataSet LoadFormula(AccessToken accesstoken);
        [OperationContract]
        System.Data.DataSet ReportFormat(AccessToken accesstoken);

       
        [OperationContract]
        System.Data.DataSet LoadData(Company company, Cycle cycle, LeaveCost leavecost, Department Department, Code Code, ReportUtility ReportUtil, Query query, Period period, AccessToken accesstoken);


        /// <summary>
        /// Unlike the other operations here, this one takes an AccessTokenDB rather than an
        /// AccessToken.
        /// </summary>
        [OperationContract]
        System.Data.DataSet ProcessLeaveAndBonusAccrualReport(Query query, Period period, AccessTokenDB access);

    }

}
