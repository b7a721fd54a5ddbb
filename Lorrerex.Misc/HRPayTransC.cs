namespace Lorrerex.Misc
{
    /// <summary>
    /// Shared constants of the payroll transaction layer.
    /// </summary>
    public class HRPayTransC
    {
        /// <summary>
        /// Database engines, by the numbers DbToken.DbSource and DbConnect.DbSource carry
        /// (1 = SQL Server, 2 = Oracle/OLE DB, 3 = Advantage).
        /// </summary>
        public enum DataSource
        {
            DS_MSSQL = 1,
            DS_ORACLE = 2,
            DS_ADS = 3
        }
    }
}
