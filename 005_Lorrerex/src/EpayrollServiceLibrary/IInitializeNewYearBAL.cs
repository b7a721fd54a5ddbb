/*
 * Declares a one-operation WCF contract that initializes a new year from a Country and an
 * Initialize object.
 */
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface IInitializeNewYearBAL
    {
        
        [OperationContract]
        void InitializeNewYear(Country country, Initialize initialize, AccessToken accesstoken);
         
    }
}
