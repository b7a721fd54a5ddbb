namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// The Solution's process helpers (reading and setting a property of a module's token by name)
    /// for the ePayroll pages.
    /// </summary>
    public class SolutionProcess : Lorrerex.Solution.Web.Base.SolutionProcessBase
    {
    }
}
