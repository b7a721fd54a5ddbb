/*
 * Declares the WCF contract for graphic-group data: three DataSet loads plus insert, update and
 * delete, each taking an AccessToken alongside its other arguments.
 */
using System.Data;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.DAL;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface IGraphicBAL
    {
        [OperationContract]
        System.Data.DataSet LoadData(GraphicGroup graphicgroup, Query query, AccessToken accesstoken);

        [OperationContract]
        System.Data.DataSet LoadReportType(AccessToken accesstoken);

        [OperationContract]
        System.Data.DataSet LoadByGroupProfileMasterCode(GroupProfileMaster groupprofilemaster, AccessToken accesstoken);

        /// <summary>
        /// Delete, Update and Insert return void but are not marked one-way, so callers still wait
        /// for the reply and receive any service fault.
        /// </summary>
        [OperationContract]
        void Delete(GraphicGroup graphicgroup, AccessToken accesstoken);

        [OperationContract]
        void Update(GraphicGroup graphicgroup, AccessToken accesstoken);

        [OperationContract]
        void Insert(GraphicGroup graphicgroup, AccessToken accesstoken);
    }
}
