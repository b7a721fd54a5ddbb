/*
 * Describes a GL output writer. Only the four named Generate overloads and GetFileName are WCF
 * operations; the properties and the Write, WriteHeader, WriteDetails, WriteFooter and GetValue
 * members carry no OperationContract and can only be called in-process. Writing comes in two
 * parallel sets, one working per GL data row and one over a whole DataSet, and only the DataSet
 * set has a footer.
 */
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    public interface IGLOutputBAL
    {
        //properties
        AccessToken AccessToken { get; set; }
        string Code { get; set; }
        /// <summary>
        /// DtTemplate, FileName and FileExt can only be read through this interface, unlike the
        /// settable token, code and running number.
        /// </summary>
        DataTable DtTemplate { get; }
        string FileName { get; }
        string FileExt { get; }
        int RunningNo { get; set; }

        //methods
        [OperationContract(Name = "GenerateByCodeGLDataPeriod")]
        object Generate(string code, DataSet glDataSet, string period, AccessToken accessToken, string fileFullPath);

        [OperationContract(Name = "GenerateByGLDataPeriod")]
        object Generate(DataSet glDataSet, string period, AccessToken accessToken, string fileFullPath);

        [OperationContract(Name = "GenerateByCodeGLUserDefinedDataPeriod")]
        object Generate(string code, DataSet glDataSet, Dictionary<string, object> userDefinedData, string period, AccessToken accessToken, string fileFullPath);

        [OperationContract(Name = "GenerateByGLUserDefinedDataPeriod")]
        object Generate(DataSet glDataSet, Dictionary<string, object> userDefinedData, string period, AccessToken accessToken, string fileFullPath);

        [OperationContract()]
        string GetFileName(AccessToken accessToken, string code = null);

        /// <summary>
        /// Unlike GetFileName, this has no OperationContract and so is not part of the service.
        /// </summary>
        string GetFileExtension(AccessToken accessToken);

        //implementation methods
        void Write(DataRow[] drsGLOutputTemplate, DataRow drGlData = null, string period = null, Dictionary<string, object> userDefinedData = null);

        void WriteHeader();

        void WriteDetails(DataRow drGlData, string period = null, Dictionary<string, object> userDefinedData = null);

        /// <summary>
        /// Returns one template field's value as object, given the same optional inputs as the
        /// row-based WriteDetails.
        /// </summary>
        object GetValue(GLOutputTemplate glOutputTemplate, DataRow drGlData = null, string period = null, Dictionary<string, object> userDefinedData = null);

        /// <summary>
        /// This codes-list overload has no OperationContract here, while the Excel and text
        /// contracts expose the same signature under a Name.
        /// </summary>
        object Generate(List<string> codes, DataSet glDataSet, Dictionary<string, object> userDefinedData, string period, AccessToken accessToken, string fileFullPath);

        void WriteDetails(DataSet glDataSet, string period = null, Dictionary<string, object> userDefinedData = null);

        /// <summary>
        /// Together with the DataSet-based WriteDetails, GetValue and WriteFooter, this forms the
        /// set that works over the whole DataSet rather than one row.
        /// </summary>
        void WriteHeader(DataSet glDataSet, string period = null, Dictionary<string, object> userDefinedData = null);

        object GetValue(GLOutputTemplate glOutputTemplate, DataSet glDataSet, DataRow drGlData = null, string period = null, Dictionary<string, object> userDefinedData = null);

        void WriteFooter(DataSet glDataSet, string period = null, Dictionary<string, object> userDefinedData = null);
    }
}
