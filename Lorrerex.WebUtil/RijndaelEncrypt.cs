namespace Lorrerex.WebUtil
{
    /// <summary>
    /// The web layer's name for Lorrerex.Misc.Encryption.RijndaelEncrypt.
    /// </summary>
    public class RijndaelEncrypt : Lorrerex.Misc.Encryption.RijndaelEncrypt
    {
    }
}
