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
        Advantage = 3,
        MySQL = 4,

        /// <summary>
        /// Other names the IEpayroll helpers use for the same engines: SQL Server (SQLServer, FIVE),
        /// Advantage (ADVANTAGE, SIX, SystemDotData, whose queries use the ":" parameter syntax) and
        /// MySQL (MYSQL). UnKnown is the 0 value that matches none of the types.
        /// </summary>
        UnKnown = 0,
        SQLServer = MSSQL,
        FIVE = MSSQL,
        ADVANTAGE = Advantage,
        SIX = Advantage,
        SystemDotData = Advantage,
        MYSQL = MySQL
    }
}
