/*
 * Declares a WCF contract that generates LHDN bank submission text and offers two DataTable
 * lookups.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using System.ServiceModel;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface ILHDNBankSubmissionBAL
    {
        /// <summary>
        /// Returns a StringBuilder rather than a string, so the text crosses the service boundary
        /// as a serialized StringBuilder.
        /// </summary>
        [OperationContract]
        StringBuilder Generate(Dictionary<string, object> param, AccessTokenDB accessTokenDB);
        [OperationContract]
        DataTable Get_CompaniesBanks_By_CompanyCode(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

        [OperationContract]
        DataTable Get_OUT_D_H(Dictionary<string, object> param, AccessTokenDB accessTokenDB);

    }    
}
