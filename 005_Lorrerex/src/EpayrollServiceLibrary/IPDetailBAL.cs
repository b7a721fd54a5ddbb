/*
 * Declares the WCF service contract for payroll detail (PDetail) records. It also covers the work
 * around them: loading by PHeader or THeader, running detail logic and direct imports, and
 * handling worker payroll by employee number, period and cycle. Callers exchange DataSets, strings
 * or business objects with the service, and nearly every call carries an AccessToken.
 */
using System;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using System.Data;

using DataAccess;

using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface IPDetailBAL
    {
        [OperationContract]
        void Delete(PDetail PDetail, AccessToken accesstoken);

        [OperationContract]
        void Insert(ref PDetail PDetail, AccessToken accesstoken);

        [OperationContract]
        DataSet Load(AccessToken accesstoken);

        [OperationContract]
        DataSet LoadbyPHeader(PHeader PHeader, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadInDepthDataSet(PHeader PHeader, AccessToken accesstoken);

        [OperationContract]
        void Update(PDetail PDetail, AccessToken accesstoken);

        [OperationContract]
        void LoadInDepth(ref PHeader PHeader, AccessToken accesstoken);

        [OperationContract()]
        String RunPdetailLogic(PHeader pheader, TableRef tablereftemp, Boolean automate, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadAllByTHeaderID(THeader header, AccessToken accesstoken);

        [OperationContract]
        DataSet GetPlogicByTheader(int PHID, AccessTokenDB accesstoken);

        [OperationContract()]
        String RunDirectImport(DataSet ds, string QueryAll, String FileName, String Period, String Cycle, AccessToken accesstoken);

        [OperationContract]
        void DeleteWorkerPayrollMasterByPeriodAndCycle(String EmpNoList, String Period, String Cycle, AccessToken accesstoken);

        [OperationContract()]
        StringBuilder ProcessWorkerPayroll(String EmpNo, String Period, String Cycle, AccessToken accesstoken);

        [OperationContract]
        DataSet GetDataWorkerPayroll(String Query, String Period, String Cycle, AccessToken accesstoken);

        [OperationContract]
        DataSet GetWorkerPayrollDetailsByMasterID(int ID, AccessToken accesstoken);

        [OperationContract]
        void DeleteWorkerPayrollMasterByFileID(WorkerPayroll obj, AccessToken accesstoken);

        [OperationContract]
        void DeleteTableRef(String EmpNoList, String Period, String Cycle, AccessToken accesstoken);


        [OperationContract]
        DataSet LoadDocumentAndPeriodAndCycleByUserIDAndDocName(String UserID, AccessToken accesstoken);
    }
}
