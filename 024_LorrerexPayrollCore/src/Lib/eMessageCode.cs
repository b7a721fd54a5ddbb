namespace Lorrerex.PayrollCore
{
    /// <summary>
    /// MSG_ID of the engine's own MESSAGELOG entries.
    /// </summary>
    public enum eMessageCode
    {
        InvalidCPFParam = 1
    }
}
