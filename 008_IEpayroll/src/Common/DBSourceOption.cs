namespace IEpayroll.Common
{
    /// <summary>
    /// Database server options
    /// </summary>
    public enum DBSourceOption
    {
        /// <summary>
        /// MSSQL is pinned to 1 and the others follow as 2 and 3, so reordering or inserting
        /// members changes any stored numeric value.
        /// </summary>
        MSSQL=1,
        OLEDB,
        Advantage,
    }
}
