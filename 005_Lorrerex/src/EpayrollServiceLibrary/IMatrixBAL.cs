/*
 * Declares the WCF contract for Matrix records keyed by name and group profile master code:
 * existence check, single load, insert, update, delete, list and report loads.
 */
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.eSolution.ePayroll.BO;



namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface IMatrixBAL
    {
        [OperationContract]
        System.Data.DataSet LoadByGroupProfileMasterCode(GroupProfileMaster groupprofilemaster, AccessToken accesstoken);

        [OperationContract]
        void DeletebyNameandGroupProfileMasterCode(Matrix matrix, AccessToken accesstoken);

        /// <summary>
        /// The Matrix is passed by ref and returned in the reply, which is how the loaded record
        /// reaches the caller.
        /// </summary>
        [OperationContract]
        void LoadSingleByNameandGroupProfileMasterCode(ref Matrix matrix, AccessToken accesstoken);

        [OperationContract]
        System.Data.DataSet LoadGroupType(AccessToken accesstoken);

        /// <summary>
        /// Returns whether the name and code pair already exists, which a caller can check before
        /// Insert.
        /// </summary>
        [OperationContract]
        bool NameandGroupProfileMasterCodeExists(Matrix matrix, AccessToken accesstoken);

        [OperationContract]
        void Insert(Matrix matrix, AccessToken accesstoken);

        [OperationContract]
        void UpdatebyNameandGroupProfileMasterCode(Matrix matrix, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadMatrixReport(Matrix matrix, Query query, Period period, Company company, AccessToken accesstoken);

    }
}
