using System.Data;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetail
    {
        /// <summary>
        /// The summary boxes and grids from the recalculated figures, with no original allowance table
        /// to bring in line (the 15-argument form with none).
        /// </summary>
        protected void RefreshDisplay(double dTotalAllowance, double dTotalDeduction, double dCPFEmployee, double dCPFEmployer,
            double dFWL, double dSDF, double dGrossWage, double dCPFWage, double dNettWage, DataTable dtOvertime, DataTable dtNPLAbsent,
            DataTable dtShift, DataTable dtRestday, DataTable dtAllowance)
        {
            DataTable dtAllowanceOrig = null;
            RefreshDisplay(dTotalAllowance, dTotalDeduction, dCPFEmployee, dCPFEmployer, dFWL, dSDF, dGrossWage, dCPFWage, dNettWage,
                dtOvertime, dtNPLAbsent, dtShift, dtRestday, dtAllowance, ref dtAllowanceOrig);
        }

        /// <summary>
        /// Returns false and shows a warning when a restricted-access session targets its own employee
        /// record; callers stop on false (as the bonus and special pay pages do).
        /// </summary>
        protected bool RestrictedUser()
        {
            if (EPayrollSession.sIsResUser == "Y" && EPayrollSession.ProfileEmpNo.ToString().Trim().ToUpper() == EMPCODE.ToString().Trim().ToUpper())
            {
                MsgBoxPayroll(Page, MessageIcon.Warning, "Modify Record is denied by access control.", false, null);
                return false;
            }
            return true;
        }
    }
}
