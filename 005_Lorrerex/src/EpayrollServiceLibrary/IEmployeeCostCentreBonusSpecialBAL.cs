/*
 * Repeats the cost-centre contract operation for operation, but every call carries
 * EmployeeCostCentreBonusSpecial records instead of EmployeeCostCentre, so the two kinds are
 * served through separate contracts.
 */
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary{ 

  [ServiceContract]
  internal interface IEmployeeCostCentreBonusSpecialBAL
  {  

    [OperationContract] 
    int DeleteByEmpNoAndPeriod(EmployeeCostCentreBonusSpecial empcost , AccessToken accesstoken );

    [OperationContract] 
    int Insert(bool bIsAllocate , List<EmployeeCostCentreBonusSpecial> empcostlist , AccessToken accesstoken );

    [OperationContract] 
    DataSet LoadByEmpNoAndPeriod(EmployeeCostCentreBonusSpecial empcost , AccessToken accesstoken );

    [OperationContract] 
    DataSet LoadCostCentreByFilter(EmployeeCostCentreBonusSpecial empcost , AccessToken accesstoken );

    [OperationContract] 
    void GenerateCostCentre(EmployeeCostCentreBonusSpecial empcost , AccessToken accesstoken );

    /// <summary>
    /// This is the only operation here that takes no record, just the token, and returns a DataSet.
    /// </summary>
    [OperationContract] 
    DataSet LoadAllCostCtr(AccessToken accessToken);

  }

 
}
