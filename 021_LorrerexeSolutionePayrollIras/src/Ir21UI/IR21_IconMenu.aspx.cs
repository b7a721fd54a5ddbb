/*
 * Serves the IR21 menu page. It reads the payroll and login tokens from session into a CommonClass
 * parameter object, fills the header labels and chooses which of two form-setup blocks to show. It
 * then counts the IR21 employees through CommonAdapter and checks the IRAS parameters. The
 * employee count and check run on the first load and again on each click of btnEmploeeLoadData.
 * Each database step runs between OpenDB and CloseDB, and every return path closes the connection
 * first.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Iras.Ir21UI
{
    public partial class IR21_IconMenu : EPayrollBasePage {

        /// <summary>
        /// A new page instance is created for each request, so this parameter object is refilled on
        /// every request and carries year, period, company and query values into the adapter calls.
        /// </summary>
        CommonClass item = new CommonClass();
        /// <summary>
        /// Supplies item.sUquery through EmsGlobalQuery during Page_Load.
        /// </summary>
        EMSGlobal adtEG = new EMSGlobal();
        private Lorrerex.eSolution.ePayroll.Adapters.PayrollToken ePayrollToken;
        private Lorrerex.WebUtil.LoginToken loginToken;


        protected void Page_Load(object sender, System.EventArgs e) {
            // Reads and trims the company code before anything else, because the ALL test below
            // depends on it even when no login token is present.
            item.sCompanyCode = (Session["PayrollToken"] as PayrollToken).SCompanyCode.ToString().Trim();

            // Seeds the key with an empty string only when it is missing, so an existing employee
            // number is kept across requests.
            if(Session["IR21.EMP_NO"]==null) Session["IR21.EMP_NO"] = string.Empty;
            if (Session["LoginToken"] as Lorrerex.WebUtil.LoginToken != null)
            {
                loginToken = Session["LoginToken"] as Lorrerex.WebUtil.LoginToken;
                // The IRAS year is the login year plus one. For example, login year 2015 shows
                // "2016 " here and " 2015 " as the assessment year.
                lblIrasYear.Text = (Convert.ToInt16(loginToken.Year) + 1).ToString() + " ";
                lblAssementYear.Text = " " + loginToken.Year + " ";
                item.sYear = loginToken.Year;
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sMonth = loginToken.Month;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // Builds the first day of the login month from its parts, so the result does not
                // depend on the server's date format; the line below builds the same first day
                // without parsing.
                item.dFromDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1);
                // Gives the last day of the login month by stepping one month forward and one day
                // back. For example, year 2016, month 2: 2016-03-01 minus one day is 2016-02-29.
                item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
                // The period range always covers January to December of the login year, whatever
                // the login month.
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
            }
            // Without a login token sYear stays null, Convert.ToInt16 yields 0, and the pre-2014
            // setup block is shown.
            if (Convert.ToInt16(item.sYear) >= 2014) {
                IRFormSetup.Visible = false;
                IRFormSetupNew.Visible = true;
            } else {
                IRFormSetup.Visible = true;
                IRFormSetupNew.Visible = false;
            }

            // Company ALL only calls the selection dialog with no argument and skips the labels,
            // counts and checks. Any other company passes "opener".
            if (item.sCompanyCode.ToUpper() == "ALL") {
                this.JQueryDialogDataSelection();
            } else {
                this.JQueryDialogDataSelection("opener");
                Session["add_new_emp_no"] = null;
                if (Session["PayrollToken"] as PayrollToken != null) {
                    ePayrollToken = Session["PayrollToken"] as PayrollToken;
                    lblUserID.Text = ePayrollToken.SUserId;
                    lblCompany.Text = ePayrollToken.SCompanyCode;
                    lblCompanyName.Text = ePayrollToken.CountryCode;
                    // An empty query code is shown as All.
                    if (ePayrollToken.QueryCode == string.Empty) {
                        lblQuerySelection.Text = "All";
                    } else {
                        lblQuerySelection.Text = ePayrollToken.QueryCode;
                    }
                    item.sXquery = ePayrollToken.XQuery;
                    // Replaces the trimmed code from the start of the method with the token's
                    // value as stored.
                    item.sCompanyCode = ePayrollToken.SCompanyCode;
                }

                item.sUquery = adtEG.EmsGlobalQuery();

                // The employee count and the IRAS check run only on the first load. Later
                // postbacks rely on the button handler below.
                if (!Page.IsPostBack) {
                    Session["IR21.EDIT_EMP_NO"] = string.Empty;
                    CommonAdapter adtCmm = new CommonAdapter();
                    DataTable dtAllEmp = new DataTable();
                    OpenDB();
                    #region Load Employee for IR21 and County Code
                    bool bRet = adtCmm.GetAllEmployee_IR21(ref DbConn, false, item, ref dtAllEmp);
                    if (dtAllEmp != null && dtAllEmp.Rows.Count > 0) {
                        lblEmpCount.Text = dtAllEmp.Rows.Count.ToString();
                    } else {
                        lblEmpCount.Text = "0";
                    }

                    #endregion

                    #region Check if iras.w_employee isExist
                    Boolean bIRaseEmpyIsExist = false;
                    // The year passed here comes from LoginSession.Year, not from item.sYear.
                    bRet = adtCmm.CheckIR8AParam(ref DbConn, false, Lorrerex.WebUtil.LoginSession.Year, ref bIRaseEmpyIsExist);
                    if (!bRet) {
                        MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    } else {
                        // When the adapter sets this flag, the user is told to finish the IRAS
                        // settings, and the connection is closed before returning.
                        if (bIRaseEmpyIsExist) {
                            MsgBoxPayroll(this.Page, MessageIcon.Warning, "Kindly proceed to IRAS to complete the IRAS settings. ");
                            CloseDB();
                            return;
                        }
                    }
                    #endregion

                    CloseDB();
                  
                }
            }
        }
        /// <summary>
        /// ASP.NET runs Page_Load before this handler on the same postback. That earlier run fills
        /// item's year, month, date, period and sUquery values, which the count below uses. This
        /// handler repeats the first-load steps but leaves both session employee-number keys
        /// untouched.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e) {
            item.sCompanyCode = (Session["PayrollToken"] as PayrollToken).SCompanyCode.ToString().Trim();
            if (item.sCompanyCode.ToUpper() == "ALL") {
                this.JQueryDialogDataSelection();
            } else {
                this.JQueryDialogDataSelection("opener");
                if (Session["PayrollToken"] as PayrollToken != null) {
                    ePayrollToken = Session["PayrollToken"] as PayrollToken;
                    lblUserID.Text = ePayrollToken.SUserId;
                    lblCompany.Text = ePayrollToken.SCompanyCode;
                    lblCompanyName.Text = ePayrollToken.CountryCode;
                    if (ePayrollToken.QueryCode == string.Empty) {
                        lblQuerySelection.Text = "All";
                    } else {
                        lblQuerySelection.Text = ePayrollToken.QueryCode;
                    }
                    item.sXquery = ePayrollToken.XQuery;
                    item.sCompanyCode = ePayrollToken.SCompanyCode;
                }
                CommonAdapter adtCmm = new CommonAdapter();
                DataTable dtAllEmp = new DataTable();
                OpenDB();
                #region Load Employee for IR21 and County Code
                bool bRet = adtCmm.GetAllEmployee_IR21(ref DbConn, false, item, ref dtAllEmp);
                if (dtAllEmp != null && dtAllEmp.Rows.Count > 0) {
                    lblEmpCount.Text = dtAllEmp.Rows.Count.ToString();
                } else {
                    lblEmpCount.Text = "0";
                }

                #endregion

                #region Check if iras.w_employee isExist
                Boolean bIRaseEmpyIsExist = false;
                bRet = adtCmm.CheckIR8AParam(ref DbConn, false, Lorrerex.WebUtil.LoginSession.Year, ref bIRaseEmpyIsExist);
                if (!bRet) {
                    MsgBoxPayroll(this.Page, MessageIcon.Error, DbConn.ErrMsg);
                    CloseDB();
                    return;
                } else {
                    if (bIRaseEmpyIsExist) {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Kindly proceed to IRAS to complete the IRAS settings. ");
                        CloseDB();
                        return;
                    }
                }
                #endregion

                CloseDB();
            }
        }
    }

    /// <summary>
    /// Holds an employee number and name pair as two plain string properties.
    /// </summary>
    public class EMPCODELIST {
        string _EMPNO;
        string _EMPNAME;

        public string EMPNO {
            get { return _EMPNO; }
            set { _EMPNO = value; }
        }
        public string EMPNAME {
            get { return _EMPNAME; }
            set { _EMPNAME = value; }
        }
    }
}
