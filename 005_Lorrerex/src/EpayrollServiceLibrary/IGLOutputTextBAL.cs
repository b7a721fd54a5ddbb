/*
 * Text GL output contract with the same operations and Name values as the Excel one: four Generate
 * overloads, one more over a list of codes, and GetFileName. Each Generate returns object, so the
 * caller must know what type the implementation gives back.
 */
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface IGLOutputTextBAL
    {
        [OperationContract(Name = "GenerateByCodeGLDataPeriod")]
        object Generate(string code, DataSet glDataSet, string period, AccessToken accessToken, string fileFullPath);

        [OperationContract(Name = "GenerateByGLDataPeriod")]
        object Generate(DataSet glDataSet, string period, AccessToken accessToken, string fileFullPath);

        [OperationContract(Name = "GenerateByCodeGLUserDefinedDataPeriod")]
        object Generate(string code, DataSet glDataSet, Dictionary<string, object> userDefinedData, string period, AccessToken accessToken, string fileFullPath);

        [OperationContract(Name = "GenerateByGLUserDefinedDataPeriod")]
        object Generate(DataSet glDataSet, Dictionary<string, object> userDefinedData, string period, AccessToken accessToken, string fileFullPath);

        [OperationContract(Name = "GenerateByCodesGLUserDefinedDataPeriod")]
        object Generate(List<string> codes, DataSet glDataSet, Dictionary<string, object> userDefinedData, string period, AccessToken accessToken, string fileFullPath);

        /// <summary>
        /// The null default for code only applies to callers compiling against this interface, not
        /// to clients generated from the service description.
        /// </summary>
        [OperationContract]
        string GetFileName(AccessToken accessToken, string code = null);
    }
}
