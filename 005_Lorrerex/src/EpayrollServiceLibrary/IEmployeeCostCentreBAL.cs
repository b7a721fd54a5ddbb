/*
 * Declares the WCF operations for employee cost-centre records: loading, deleting and generating
 * them for one employee and period, loading them by filter, inserting a list in bulk, and listing
 * all cost centres.
 */
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary{ 

  [ServiceContract]
  internal interface IEmployeeCostCentreBAL
  {  

    [OperationContract] 
    int DeleteByEmpNoAndPeriod(EmployeeCostCentre empcost , AccessToken accesstoken );

    /// <summary>
    /// The whole list goes over in one call, with the bIsAllocate flag sent alongside it and an int
    /// returned to the caller.
    /// </summary>
    [OperationContract] 
    int Insert(bool bIsAllocate , List<EmployeeCostCentre> empcostlist , AccessToken accesstoken );

    [OperationContract] 
    DataSet LoadByEmpNoAndPeriod(EmployeeCostCentre empcost , AccessToken accesstoken );

    [OperationContract] 
    DataSet LoadCostCentreByFilter(EmployeeCostCentre empcost , AccessToken accesstoken );

    [OperationContract] 
    void GenerateCostCentre(EmployeeCostCentre empcost , AccessToken accesstoken );

    [OperationContract] 
    DataSet LoadAllCostCtr(AccessToken accessToken);

  }

 
}
