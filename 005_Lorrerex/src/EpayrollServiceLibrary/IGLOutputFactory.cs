/*
 * Factory contract that returns an IGLOutputBAL for a GLOutputFormat, with or without a code. The
 * two overloads are told apart in the service by their Name values.
 */
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Enums;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface IGLOutputFactory
    {
        [OperationContract(Name = "CreateGLOutputByFileFormatAndToken")]
        IGLOutputBAL CreateGLOutput(GLOutputFormat fileFormat, AccessToken accessToken);

        [OperationContract(Name = "CreateGLOutputByFileFormatCodeAndToken")]
        IGLOutputBAL CreateGLOutput(GLOutputFormat fileFormat, string code, AccessToken accessToken);
    }
}
