/*
 * Declares the WCF service contract for payslips. It counts and clears payslip data, selects
 * employees, prepares report and PDF DataSets, and stores PDFs. Most calls take the same period,
 * cycle, company, ReportUtility and Query inputs.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Data;


using DataAccess;

using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IPayslipBAL
    {
        [OperationContract()]
        int getRecordCount(Period period, AccessToken AccessObj);

        [OperationContract]
        Boolean ClearE_Payslip(Period period, Cycle cycle, Company company, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet SelectEpayslipEMP(Period period, Company company, Query query, ReportUtility reportUtil, AccessToken accesstoken);

        [OperationContract()]
        DataSet PrepareData(Period period, Cycle cycle, Company company, ReportUtility reportUtil, Query query,ref int DetailRecordsPerPage, AccessToken accesstoken);

        [OperationContract()]
        void PrepareDatatable_Report(ref DataSet ds, Company company, Cycle cycle, Period period, ReportUtility reportUtil, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet PrepareDatatable_PDF(Company company, Cycle cycle, Period period, ReportUtility reportUtil, Query query, AccessToken accesstoken);

        [OperationContract]
        DataSet PaySlipReport_PDF(Company company, Cycle cycle, Period period,
            ReportUtility reportUtil, Query query, Employee employee, AccessToken accesstoken);

        [OperationContract]
        void Save_PDF_TO_SQL(Period period, Cycle cycle, ReportUtility reportUtil, AccessToken accesstoken);

        [OperationContract()]
        DataSet LoadData_Multi(Period period, Cycle cycle, ReportUtility reportUtil, Query query, AccessToken accesstoken);
    }
}
