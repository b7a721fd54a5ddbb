namespace Enterprise.Security;

public static class Utility
{
    /// <summary>
    /// Encrypted credentials are not decoded here: give the user id and password in the tenant's
    /// connection string instead.
    /// </summary>
    public static string Decrypt(string cipherText, bool useHashing)
    {
        throw new NotSupportedException("Encrypted credentials are not decoded; put 'user id' and 'password' in the connection string.");
    }
}
