/*
 * Declares a WCF service contract with a DataSet load driven by a CpfPayment and a Query, a list
 * load by Period and Cpf, and an update taking the same Period and Cpf pair.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;
using System.Data;
namespace EpayrollServiceLibrary
{
    [ServiceContract]
    interface ICpfBAL
    {
        #region "Load"
        [OperationContract]
        DataSet LoadCPFReturn(CpfPayment cpfpayment, Query query, AccessToken accesstoken);

        [OperationContract]
        List<Cpf> LoadCpfByYear(Period period, Cpf cpf,AccessToken accesstoken);
        [OperationContract]
        void Update(Period period, Cpf cpf, AccessToken accesstoken);
        #endregion
    }
}
