using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Enums;
using Lorrerex.eSolution.ePayroll.Factory;
using EpayrollServiceLibrary;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    /// <summary>
    /// IGLOutputFactory over the static GLOutputFactory: the output format picks the GL output builder.
    /// </summary>
    public class GLOutputFactoryBAL : IGLOutputFactory
    {
        public IGLOutputBAL CreateGLOutput(GLOutputFormat fileFormat, AccessToken accessToken)
        {
            return GLOutputFactory.CreateGLOutput(fileFormat, accessToken);
        }

        public IGLOutputBAL CreateGLOutput(GLOutputFormat fileFormat, string code, AccessToken accessToken)
        {
            return GLOutputFactory.CreateGLOutput(fileFormat, code, accessToken);
        }
    }
}
