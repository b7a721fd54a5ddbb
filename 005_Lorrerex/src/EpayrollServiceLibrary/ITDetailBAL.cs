/*
 * Declares the WCF contract for template detail rows belonging to a template header. It covers
 * single-row changes, loads by header, generation of a dynamic template for a header and period,
 * and reordering of rows.
 */
using System.Collections.Generic;
using System.ServiceModel;

using Lorrerex.eSolution.ePayroll.BO;
using System.Data;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface ITDetailBAL
    {
        [OperationContract]
        void Delete(TDetail tdetail, AccessToken accesstoken);

        /// <summary>
        /// The detail is passed by ref, so whatever the service sets on it during the insert is
        /// copied back to the caller.
        /// </summary>
        [OperationContract]
        void Insert(ref TDetail tdetail, AccessToken accesstoken);

        [OperationContract]
        DataSet Load(AccessToken accesstoken);

        [OperationContract]
        DataSet LoadTdExternalColumnNamebyTheader(THeader theader, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadbyTHeader(THeader theader, AccessToken accesstoken);

        [OperationContract]
        void Update(TDetail tdetail, AccessToken accesstoken);

        [OperationContract]
        void GenerateDynamicTemplate(THeader tHeader, Period period, AccessToken accesstoken);

        /// <summary>
        /// The sortorder dictionary maps int to int for the header given by HeaderID. Unlike the
        /// other operations in this contract, this one takes an AccessTokenDB.
        /// </summary>
        [OperationContract]
        void TemplateDetailSelectAndInsertForSorting(Dictionary<int, int> sortorder, int HeaderID, AccessTokenDB accesstoken);
    }
}
