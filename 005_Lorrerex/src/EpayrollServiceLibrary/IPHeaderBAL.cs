/*
 * Declares the WCF service contract for PHeader records and for TEMPLATE_TABLE template headers.
 * It also offers document, period and cycle lookups and a scheduler query. Header calls work on
 * one PHeader, with Insert and LoadSingle passing it by ref. Template calls mostly take lists.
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
    interface IPHeaderBAL
    {
        [OperationContract]
        void Delete(PHeader pheader, AccessToken accesstoken);

        [OperationContract]
        void Insert(ref PHeader pheader, AccessToken accesstoken);

        [OperationContract]
        DataSet Load(AccessToken accesstoken);

        [OperationContract]
        void LoadSingle(ref PHeader pheader, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadbyRun(PHeader pheader, AccessToken accesstoken);

        [OperationContract]
        void Update(PHeader pheader, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadDocumentAndPeriodAndCycle(AccessToken accesstoken);


        [OperationContract]
        DataSet LoadTemplateHeader(TEMPLATE_TABLE obj, AccessToken accesstoken);


        [OperationContract]
        void DeleteByAutoID(List<TEMPLATE_TABLE> listObj,ref ERROR_OBJ erroObj, AccessToken accesstoken);

        [OperationContract]
        void DeleteByTemplateID(TEMPLATE_TABLE obj, AccessToken accesstoken);

        [OperationContract]
        void UpdateTemplateHeader(List<TEMPLATE_TABLE> listObj, AccessToken accesstoken);

        [OperationContract]
        void InsertTemplateHeader(List<TEMPLATE_TABLE> listObj, AccessToken accesstoken);


        [OperationContract]
        DataSet LoadDocumentAndPeriodAndCycleByUserID(String UserID, AccessToken accesstoken);


        [OperationContract]
        DataSet loadScheduler(AccessToken accesstoken, int PHID);
    }
}
