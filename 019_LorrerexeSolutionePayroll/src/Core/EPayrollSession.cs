using System.Data;
using System.Web;

namespace Lorrerex.eSolution.ePayroll
{
    /// <summary>
    /// The pages' and adapters' view of the signed-in user's payroll settings: the static members of
    /// PayrollSession (the PayrollToken in Session["PayrollToken"]) under the names the ePayroll
    /// pages use.
    /// </summary>
    public partial class EPayrollSession : Lorrerex.eSolution.ePayroll.Adapters.PayrollSession
    {
        /// <summary>
        /// The customers whose names customised pages compare Customize_Company with
        /// (CustomizeReport/CostCenterAllocationReport).
        /// </summary>
        public enum CompanyCustomize { ZENDETEC }

        /// <summary>
        /// The menu nodes of the user's profile (NODE_ID, PARENT_ID, WORD, CONTROL ...).
        /// </summary>
        public static DataTable LeftMenu
        {
            get { return Menu; }
            set { Menu = value; }
        }

        public static string SCompanyCode
        {
            get { return sCompanyCode; }
            set { sCompanyCode = value; }
        }

        public static string SEmpCompanyCode
        {
            get { return sEmpCompanyCode; }
            set { sEmpCompanyCode = value; }
        }

        /// <summary>
        /// "Y" when employee changes wait for approval; "" when the session holds no such setting.
        /// </summary>
        public static string EmsApproval
        {
            get { return HttpContext.Current.Session["EmsApproval"] as string ?? string.Empty; }
            set { HttpContext.Current.Session["EmsApproval"] = value; }
        }

        /// <summary>
        /// "1" when the cost centre report uses its new templates (the EPayrollToken's setting);
        /// "" when the session holds no EPayrollToken.
        /// </summary>
        public static string CostCentreReport_New
        {
            get
            {
                EPayrollToken token = HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
                return token != null ? token.CostCentreReport_New ?? string.Empty : string.Empty;
            }
        }

        /// <summary>
        /// "1" when multi-currency reports show the local amounts (the EPayrollToken's setting);
        /// "" when the session holds no EPayrollToken.
        /// </summary>
        public static string sMultiCurrencyFollowLocalAmt
        {
            get
            {
                EPayrollToken token = HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
                return token != null ? token.sMultiCurrencyFollowLocalAmt ?? string.Empty : string.Empty;
            }
        }

        /// <summary>
        /// "code" when drop-down lists show the code before the description (the EPayrollToken's
        /// setting); "" when the session holds no EPayrollToken.
        /// </summary>
        public static string DisplayDropdownBy
        {
            get
            {
                EPayrollToken token = HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
                return token != null ? token.DisplayDropdownBy ?? string.Empty : string.Empty;
            }
        }

        /// <summary>
        /// The module name of the ePayroll setup parameters (E_SETUP0 CATEGORY).
        /// </summary>
        public const string PROGRAM = "ePayroll";

        /// <summary>
        /// true when the user's access profile masks NRIC numbers (MaskNricByUserId of the PayrollToken).
        /// </summary>
        public static bool IsMaskNricByUserId
        {
            get { return MaskNricByUserId; }
        }

        /// <summary>
        /// The comma-separated tables the Malaysian import offers (the EPayrollToken's setting);
        /// "" when the session holds no EPayrollToken.
        /// </summary>
        public static string MYImportTableList
        {
            get
            {
                EPayrollToken token = HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
                return token != null ? token.MYImportTableList ?? string.Empty : string.Empty;
            }
        }

        /// <summary>
        /// "1" when the payroll report offers the second landscape layout (the EPayrollToken's setting);
        /// "" when the session holds no EPayrollToken.
        /// </summary>
        public static string PayrollReport_Landscape2
        {
            get
            {
                EPayrollToken token = HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
                return token != null ? token.PayrollReport_Landscape2 ?? string.Empty : string.Empty;
            }
        }

        /// <summary>"1" when the payroll report prints one amount column (the EPayrollToken's setting).</summary>
        public static string PayrollReport_SingleColumn
        {
            get
            {
                EPayrollToken token = HttpContext.Current.Session["EPayrollToken"] as EPayrollToken;
                return token != null ? token.PayrollReport_SingleColumn ?? string.Empty : string.Empty;
            }
        }
    }
}
