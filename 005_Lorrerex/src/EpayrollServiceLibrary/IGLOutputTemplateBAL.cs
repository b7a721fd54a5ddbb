/*
 * Loads GL output templates as a DataTable, either with no arguments or from a GLOutputTemplate
 * with a token.
 */
using System.Data;
using System.ServiceModel;
using Lorrerex.eSolution.ePayroll.BO;

namespace EpayrollServiceLibrary
{
    [ServiceContract]
    internal interface IGLOutputTemplateBAL
    {
        [OperationContract(Name = "LoadGLOutputTemplate")]
        DataTable Load();

        [OperationContract(Name = "LoadGLOutputTemplateWithObj")]
        DataTable Load(GLOutputTemplate glOutputTemplate, AccessToken accessToken);
    }
}
