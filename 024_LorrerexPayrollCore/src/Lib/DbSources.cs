namespace Lorrerex.PayrollCore
{
    /// <summary>
    /// The database the engine's own DbConnect objects are set to (DbConnect.DbSource): the
    /// payroll package database, which is SQL Server (HRPayTransC.DataSource.DS_MSSQL = 1).
    /// </summary>
    public static class DbSource
    {
        public const int PACKAGE = 1;
    }

    /// <summary>
    /// The same source under the name the Malaysian stages use.
    /// </summary>
    public static class enumDbSource
    {
        public const int PayRoll = DbSource.PACKAGE;
    }

    /// <summary>
    /// The same source for a DbConnect that borrows the run's connection (dbConn).
    /// </summary>
    public enum enumDBSource
    {
        dbConn = DbSource.PACKAGE
    }
}
