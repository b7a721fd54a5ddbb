/*
 * Defines one internal string constant, readable anywhere within its own assembly.
 */
namespace Lorrerex.eSolution.ePayroll.Core
{
    internal static class ParamControlConstants
    {
        public const string LANDAVEX_CUSTOMIZE_COMPANY = "JFH";
    }
}
