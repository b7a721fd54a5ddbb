namespace Lorrerex.Solution.PaySlip.Params
{
    /// <summary>
    /// PaySlip的参数定义类
    /// </summary>
    public class PaySlipParam : BaseParam
    {
        /// <summary>
        /// field域
        /// </summary>
        public Fields Field;

        /// <summary>
        /// orderby域
        /// </summary>
        public OrderBys OrderBy;

        /// <summary>
        /// groupby域
        /// </summary>
        public GroupBys GroupBy;

        /// <summary>
        /// query域
        /// </summary>
        public Querys Query = new Querys();

        /// <summary>
        /// Filters for a payslip query; empty strings and null mean the filter is not set.
        /// </summary>
        public class Querys
        {
            public string Type = string.Empty;

            public string Year = string.Empty;

            public int? Id = null;

            public string EmpNo = string.Empty;

            /// <summary>
            /// Null when no time range is given.
            /// </summary>
            public string[] BetweenTime = null;
        }

        /// <summary>
        /// field域的列表
        /// </summary>
        public enum Fields
        {
            /// <summary>
            /// Field, OrderBy and GroupBy are fields without initializers, so a new param starts at
            /// value 0 of each enum.
            /// </summary>
            Default = 0,

            LogFields = 1
        }

        /// <summary>
        /// OrderBy域的列表
        /// </summary>
        public enum OrderBys
        {
            Year = 0,

            Type = 1
        }

        /// <summary>
        /// GroupBy域的列表
        /// </summary>
        public enum GroupBys
        {
            Year = 0,

            Type = 1
        }
    }
}
