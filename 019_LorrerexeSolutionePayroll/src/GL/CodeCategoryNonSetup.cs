namespace Lorrerex.eSolution.ePayroll.Enums
{
    /// <summary>
    /// Code table categories the GL screens read (by name) that have no setup screen of their own:
    /// CST the cost centres, F06 the DIM2 dimension codes.
    /// </summary>
    public enum CodeCategoryNonSetup
    {
        CST,
        F06
    }
}
