/*
 * Holds one internal string constant used for parameter control.
 */
namespace EpayrollServiceLibrary.Constants
{
    static class ParamControlConstants
    {
        public const string LANDAVEX_CUSTOMIZE_COMPANY = "JFH";
    }
}
