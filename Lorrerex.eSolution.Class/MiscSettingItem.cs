namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// One system parameter (a row of E_SETUP0) as the misc setup and data item pages save it through
    /// ParameterAdapter: a member left null is not written.
    /// </summary>
    public class MiscSettingItem
    {
        public string Category { get; set; }
        public string SubCategory { get; set; }
        public string Param { get; set; }
        public string Value { get; set; }
        public string Memo { get; set; }
        public string SortOrder { get; set; }
    }
}
