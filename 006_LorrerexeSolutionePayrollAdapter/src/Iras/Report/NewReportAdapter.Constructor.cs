/*
 * Declares an empty parameterless constructor and a message field for the partial report adapter,
 * which derives from AbstractAdapter.
 */
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.Misc;
using Lorrerex.Misc.Systems;
using Lorrerex.Misc.Util;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.Adapters.Iras.Report
{
    public partial class NewReportAdapter : AbstractAdapter
    {
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private string _CustomMessage = string.Empty;

        public NewReportAdapter()
        {

        }
    }
}
