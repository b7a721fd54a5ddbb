namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// What every import item carries besides its own fields: the login period its rows are read
    /// for, and the extra condition the search adds to the import queries. Written from its callers
    /// (the import module's items and adapters).
    /// </summary>
    public class BaseItem
    {
        private string _PERIOD_LOGIN = "";
        private string _SERCHPARAM = "";

        public string PERIOD_LOGIN { set { _PERIOD_LOGIN = value; } get { return _PERIOD_LOGIN; } }
        public string SERCHPARAM { set { _SERCHPARAM = value; } get { return _SERCHPARAM; } }
    }
}
