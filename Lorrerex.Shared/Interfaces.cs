namespace Lorrerex.Shared.Interfaces
{
    /// <summary>
    /// A handler's query parameters, which its adapter turns into WHERE conditions (GetQuery).
    /// </summary>
    public interface IParam
    {
    }
}
