using System;

namespace Lorrerex.Solution
{
    /// <summary>
    /// The lenient value conversions the Solution modules call on screen and database values;
    /// they are those of Lorrerex.eSolution.Class.Extensions, named here for the Lorrerex.Solution
    /// namespaces.
    /// </summary>
    public static class SolutionExtensions
    {
        public static string ToTrim(this object obj)
        {
            return Lorrerex.eSolution.Class.Extensions.ToTrim(obj);
        }

        public static int ToInt(this object obj)
        {
            return Lorrerex.eSolution.Class.Extensions.ToInt(obj);
        }

        public static DateTime ToDateTime(this object obj)
        {
            return Lorrerex.eSolution.Class.Extensions.ToDateTime(obj);
        }
    }
}
