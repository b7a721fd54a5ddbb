/*
 * Holds single-letter codes for header, detail, separator and footer records of GL output.
 */
namespace Lorrerex.eSolution.ePayroll.Constants
{
    public class GLOutputConstants
    {
        public const string HeaderPrefix = "H";
        public const string DetailPrefix = "D";
        public const string SeparatorPrefix = "S";
        public const string FooterPrefix = "F";
    }
}
