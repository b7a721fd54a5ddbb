/*
 * Works on foreign levy data as FundLevy records: a filtered, row-windowed list, a count, and
 * insert, update and delete, where insert and update also take a Period.
 */
using System.Collections.Generic;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary{ 
  [ServiceContract]
  internal interface IForeignLevyBAL
  {  

    [OperationContract] 
    List<FundLevy> LoadAllLevyByYearAndClass(FundLevy obj , Period period , Search search , RowRange rowrange , AccessToken accesstoken );

    /// <summary>
    /// Takes the same filter arguments as the list call but no RowRange, so its count can be set
    /// against the windowed results.
    /// </summary>
    [OperationContract] 
    int SearchCount(FundLevy obj , Period period , Search search , AccessToken accesstoken );

    [OperationContract] 
    void Delete(FundLevy obj , AccessToken accesstoken );

    [OperationContract] 
    void Insert(FundLevy obj , Period period , AccessToken accesstoken );

    [OperationContract] 
    void Update(FundLevy obj , Period period , AccessToken accesstoken );
  }

  
}
