namespace Lorrerex.DbUtil
{
    /// <summary>
    /// Other names the callers give the engine numbers of DbConnect.iDbSource.
    /// </summary>
    public enum CurrentDb { MSSQL = 1, POSTGRESQL = 2, ADVANTAGE = 3 }

    public static class eDataSource
    {
        /// <summary>
        /// The engine in use, so that assigning it to DbSource keeps it.
        /// </summary>
        public static int DB_CURRENT
        {
            get { return DbConnect.iDbSource; }
        }
    }

    public static class DbUtil
    {
        public static class enumCompDB
        {
            public const int SQL = 1;
        }
    }

    /// <summary>
    /// How a data-access object's Save adds its rows.
    /// </summary>
    public enum InsertOption { Default = 0, FastestAdd = 1 }
}
