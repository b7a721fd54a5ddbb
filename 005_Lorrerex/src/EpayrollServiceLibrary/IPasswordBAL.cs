/*
 * Declares the WCF service contract for passwords: complexity checks, bulk generation for a list
 * of employees, and lookups of stored passwords. The two generators return an int.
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
    interface IPasswordBAL
    {
        [OperationContract]
        bool ValidateComplexPassword(ref AccessToken accesstoken);

        [OperationContract]
        int GenerateNormalPassword(List<EmpNoAndEmpName> emplist, Period obj, AccessToken accesstoken);

        [OperationContract]
        int GenerateStrongPassword(List<EmpNoAndEmpName> employees, Profile profile, AccessToken accesstoken);

        [OperationContract]
        String GetOpenFilePasswordByEmpNo(Employee employee, AccessToken accesstoken);

        [OperationContract]
        String GetPassword(User userobj, AccessToken accesstoken);

        [OperationContract]
        DataSet LoadEmpNoNameAndEPass(Query obj, AccessTokenDB accesstoken);
    }
}
