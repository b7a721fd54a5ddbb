using System;

namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// The overtime pages' members of the base page (Customization OverTimeDataEntry).
    /// </summary>
    public partial class EPayrollBasePage
    {
        /// <summary>
        /// GetAllQueryToLastPaymentDate for the pages' static web methods: employees still paid in the
        /// period (no last payment date, or one on or after the period's first day), then the ad-hoc
        /// and user query conditions.
        /// </summary>
        protected static string GetAllQueryToLastPaymentDateStatic(string Period, string xQuery, string UQuery)
        {
            DateTime periodStart = new DateTime(Convert.ToInt32(Period.Substring(0, 4)), Convert.ToInt32(Period.Substring(4, 2)), 1);
            return " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + periodStart.ToString("yyyy-MM-dd") + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') " + xQuery + UQuery;
        }
    }
}
