using System.Collections.Generic;
using System.Data;
using Lorrerex.DB.Helpers.Repository;
using IEpayroll.Interface.IrasIr21.Models;

namespace IEpayroll.Helpers.IrasIr21
{
    public class IncomeHelper
    {
        /// <summary>
        /// Pay totals per employee, pay code and period, from the first period of last year to the
        /// last period of this one; trial runs are left out.
        /// </summary>
        public DataTable LoadPayTotals(IDBMS idbms, ICommonClassModel itemModel)
        {
            string p = idbms.DBMSType == RepositoryType.Advantage ? ":" : "@";
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add(p + "FROMPERIOD", itemModel.sFromLastPeriod ?? string.Empty);
            parameters.Add(p + "TOPERIOD", itemModel.sToPeriod ?? string.Empty);
            string sql = "SELECT EMPCODE, PAYCODE, PERIOD, SUM(AMT_EE) AMT_EE FROM P_HTRX " +
                         "WHERE PERIOD BETWEEN " + p + "FROMPERIOD AND " + p + "TOPERIOD AND (TRIAL_RUN <> 'T' OR TRIAL_RUN IS NULL) " +
                         "GROUP BY EMPCODE, PAYCODE, PERIOD";
            return idbms.OpenTable(sql, null, parameters);
        }
    }
}
