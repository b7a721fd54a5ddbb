namespace Lorrerex.eSolution.ePayroll.BO
{
    /// <summary>
    /// REST is the only member. Its value 1 leaves 0 unnamed.
    /// </summary>
    public enum WebApiType
    {
        REST = 1
    }
}
