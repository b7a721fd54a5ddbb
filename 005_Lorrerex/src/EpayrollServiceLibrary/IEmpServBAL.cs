/*
 * Declares a second internal WCF service contract, for employee service queries: salary variance
 * data, employee status, dropdown lookups, period-based employee searches and counts, and company
 * and job-grade data by period. Every operation takes a BO AccessToken as its last argument, and
 * all but GetSalaryVarianceDetails also take a BO Query.
 */
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using System.Web.Script.Serialization;
using System.Runtime.Serialization.Json;

using Lorrerex.eSolution.ePayroll.BO;
using System.Data.SqlClient;
using Lorrerex.Misc;
using FlexCel.Core;
using FlexCel.Pdf; 
using ObjectLayer;
using Lorrerex.eSolution;

namespace EpayrollServiceLibrary
{
    /// <summary>
    /// This contract uses the BO AccessToken type, not the AccessTokenDB used by the PCB entry
    /// contract.
    /// </summary>
    [ServiceContract]
    interface IEmpServBAL
    {
        [OperationContract]
        System.Data.DataSet GetSalaryVarianceDetails(string DATE4, string GROUPCODE, string FILTER_QUERY, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);

        /// <summary>
        /// Periods and all four dates travel as plain strings, so their format is decided by the
        /// implementation, not by this signature.
        /// </summary>
        [OperationContract]
        System.Data.DataSet GetSalaryVarianceMain(string FROM_PERIOD, string TO_PERIOD, string PERIOD_SELECTED, string DATE1, string DATE2, string DATE3, string DATE4, string GROUPCODE, Lorrerex.eSolution.ePayroll.BO.Query queryObj, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);

        [OperationContract]
        string ComputeEmployeeStatus(Lorrerex.eSolution.ePayroll.BO.Employee employee, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);

        /// <summary>
        /// Returns a typed list rather than a DataSet, so the client gets only the members of
        /// EmpNoAndEmpName.
        /// </summary>
        [OperationContract]
        List<EmpNoAndEmpName> LoadEmployeeForDropdownList(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);

        [OperationContract]
        System.Data.DataSet LoadEmployeeSearchByPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);

        /// <summary>
        /// Takes the same argument types as LoadEmployeeSearchByPeriod, so one Query can be passed
        /// to both to get the rows and their count.
        /// </summary>
        [OperationContract]
        int GetEmployeeSearchByPeriodCount(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);

        [OperationContract]
        System.Data.DataSet LoadEMPSERVCOMPANYbyPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);

        [OperationContract]
        System.Data.DataSet LoadEMPSERVJobGradebyPeriod(Lorrerex.eSolution.ePayroll.BO.Query query, Lorrerex.eSolution.ePayroll.BO.AccessToken accesstoken);
    }
}
