using System;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.ePayroll.BAL;

namespace Lorrerex.eSolution.ePayroll.Core
{
    /// <summary>
    /// The GL interface page's members of the base page (N_GLIndex).
    /// </summary>
    public partial class EPayrollBasePage
    {
        /// <summary>
        /// The last day of the login period (yyyyMM), as the GL output builders compute it.
        /// </summary>
        protected DateTime GetLastDateOfLoginPeriod()
        {
            return GLOutputExcelBAL.GetLastDateOfLoginPeriod(LoginSession.Period);
        }
    }
}
