/*
 * Excel GL output contract: the same four Generate operations, under the same Name values, as the
 * general output contract, plus a fifth that takes a list of codes, and GetFileName. Operation
 * names only need to be unique within one contract, so reusing them across contracts is allowed.
 */
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface IGLOutputExcelBAL
    {
        [OperationContract(Name = "GenerateByCodeGLDataPeriod")]
        object Generate(string code, DataSet glDataSet, string period, AccessToken accessToken, string fileFullPath);

        [OperationContract(Name = "GenerateByGLDataPeriod")]
        object Generate(DataSet glDataSet, string period, AccessToken accessToken, string fileFullPath);

        [OperationContract(Name = "GenerateByCodeGLUserDefinedDataPeriod")]
        object Generate(string code, DataSet glDataSet, Dictionary<string, object> userDefinedData, string period, AccessToken accessToken, string fileFullPath);

        [OperationContract(Name = "GenerateByGLUserDefinedDataPeriod")]
        object Generate(DataSet glDataSet, Dictionary<string, object> userDefinedData, string period, AccessToken accessToken, string fileFullPath);

        /// <summary>
        /// The codes-list overload is exposed here under its own Name, so clients can call it
        /// alongside the other four.
        /// </summary>
        [OperationContract(Name = "GenerateByCodesGLUserDefinedDataPeriod")]
        object Generate(List<string> codes, DataSet glDataSet, Dictionary<string, object> userDefinedData, string period, AccessToken accessToken, string fileFullPath);

        [OperationContract]
        string GetFileName(AccessToken accessToken, string code = null);
    }
}
