using System.Collections.Generic;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class PayHisVarianceAdapter
    {
        /// <summary>
        /// The pay code's description in its latest year's ALLOWNCE row; the code itself where the
        /// row or its description is missing.
        /// </summary>
        private string GetPayCodeDescription(DbConnect DbConn, string sPayCode)
        {
            string sDesc = string.Empty;
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("ALLOW_CODE", sPayCode);
            DbConn.ExecuteScalar("SELECT TOP 1 [DESC] FROM ALLOWNCE WHERE ALLOW_CODE = " + DbConn.GetParamSyntax() + "ALLOW_CODE ORDER BY [YEAR] DESC", false, ref sDesc, parameters);
            return string.IsNullOrEmpty(sDesc) || sDesc.Trim() == string.Empty ? sPayCode : sDesc.Trim();
        }
    }
}
