/*
 * Loads all formula codes as a DataSet and updates one FormulaCode, with the update returning an
 * int.
 */
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary{ 

  [ServiceContract]
  internal interface IFormulaCodeBAL
  {  

    [OperationContract] 
    DataSet LoadFormulaCode(AccessToken accesstoken );

    [OperationContract] 
    int Update(FormulaCode formulacode , AccessToken accesstoken );
  }

}
