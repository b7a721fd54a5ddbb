namespace Lorrerex.DB.Helpers.Repository
{
    /// <summary>
    /// The numeric values start at 1, so a default value of 0 means none of these types.
    /// </summary>
    public enum RepositoryType
    {
        MSSQL = 1,
        /// <summary>
        /// There is no OLEDB implementation; DbFactory returns null for this value.
        /// </summary>
        OLEDB = 2,
        Advantage = 3
    }
}
