/*
 * Builds the IR21 menu page for the logged-in user, showing the IRAS and assessment years, the
 * company and query selection, and how many employees fall under the current selection. Page_Load
 * fills the shared CommonClass parameter object from the session tokens, then uses it with the
 * database adapters to count employees and to check that IR21 parameters are authorised for the
 * user. btnEmploeeLoadData_Click repeats the count and the parameter check on demand. It relies on
 * the values Page_Load put into that object earlier in the same request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Newtonsoft.Json;
using AjaxControlToolkit;

using Lorrerex.WebUtil;
using Lorrerex.Solution.Shared;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.IrasIr21.Adapter;

namespace Lorrerex.eSolution.ePayroll.IrasIr21.IR21
{
    public partial class IR21_IconMenu : EPayrollBasePage
    {
        private EPayrollToken ePayrollToken;
        private LoginToken loginToken;
        /// <summary>
        /// Per-request parameter object passed to the adapters; both event handlers fill and read
        /// it, so its values carry from Page_Load into the click handler.
        /// </summary>
        CommonClass item = new CommonClass();
        EMSGlobal adtEG = new EMSGlobal();

        #region

        protected void Page_Load(object sender, EventArgs e)
        {
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();

            if (Session["IR21.EMP_NO"] == null)
                Session["IR21.EMP_NO"] = string.Empty;

            if ((LoginToken)Session["LoginToken"] != null)
            {
                loginToken = Session["LoginToken"] as LoginToken;
                // The IRAS year is one past the login year, e.g. Year "2015" shows "2016 " here,
                // while the assessment label below shows "2015".
                lblIrasYear.Text = (Convert.ToInt16(loginToken.Year) + 1) + " ";
                lblAssementYear.Text = " " + loginToken.Year + " ";
                item.sYear = loginToken.Year;
                item.iIrasYear = Convert.ToInt16(loginToken.Year) + 1;
                item.sMonth = loginToken.Month;
                item.sEmpNo = loginToken.EmpNo;
                item.sCycle = loginToken.Cycle;
                item.sPeriod = loginToken.Period;
                // The start date is built from the numeric year and month, so it does not depend on
                // the thread culture. The line below builds the month end
                // culture-independently, e.g. Month "2", Year "2016" gives 29/02/2016.
                item.dFromDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1);

                item.dToDate = new DateTime(Convert.ToInt32(item.sYear), Convert.ToInt32(item.sMonth), 1).AddMonths(1).AddDays(-1);
                // The period range always covers the whole login year, e.g. "201501" to "201512",
                // whatever month is selected.
                item.sFromPeriod = item.sYear + "01";
                item.sToPeriod = item.sYear + "12";
            }

            // Exactly one of the two setup sections is shown: the older one for years before 2014,
            // the newer one otherwise.
            if (Convert.ToInt16(item.sYear) < 2014)
            {
                IRFormSetup.Visible = true;
                IRFormSetupNew.Visible = false;
            }
            else
            {
                IRFormSetup.Visible = false;
                IRFormSetupNew.Visible = true;
            }                        

            #region IR21_IconMenu Tab

            // An "ALL" company code skips the labels, the employee count and the parameter check
            // entirely.
            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                JQueryDialogDataSelection();
            }
            else
            {
                JQueryDialogDataSelection("opener");
                // This is cleared on every load for a single company, postbacks included.
                Session["add_new_emp_no"] = null;
                if ((EPayrollToken)Session["EPayrollToken"] != null)
                {
                    ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

                    lblUserID.Text = ePayrollToken.SUserId;
                    lblCompany.Text = ePayrollToken.SCompanyCode;
                    lblCompanyName.Text = ePayrollToken.CountryCode;

                    // An empty query code means no filter, so it is displayed as "All".
                    if (ePayrollToken.QueryCode == string.Empty)
                    {
                        lblQuerySelection.Text = "All";
                    }
                    else
                    {
                        lblQuerySelection.Text = ePayrollToken.QueryCode;
                    }

                    item.sXquery = ePayrollToken.XQuery;
                    // This overwrites the trimmed code set at the top with the token's raw value.
                    item.sCompanyCode = ePayrollToken.SCompanyCode;
                }

                // The user query must be set on the parameter object before the employee lookup
                // reads it.
                item.sUquery = adtEG.EmsGlobalQuery();
                

                // The count and parameter check run only on first load; later refreshes go through
                // btnEmploeeLoadData_Click.
                if (!IsPostBack)
                {
                    Session["IR21.EDIT_EMP_NO"] = string.Empty;
                    CommonAdapter adtEp = new CommonAdapter();
                    DataTable dtable = new DataTable();
                    // The connection opened here is used by both the employee lookup and
                    // GetAuthoriseData, and each branch below closes it.
                    OpenDB();


                    bool ret = adtEp.GetAllEmployee_IR21(ref DbConn, false, item, ref dtable);
                    // A null or empty result is shown as a count of "0".
                    if (dtable != null && dtable.Rows.Count > 0)
                    {
                        lblEmpCount.Text = dtable.Rows.Count.ToString();
                    }
                    else
                    {
                        lblEmpCount.Text = "0";
                    }

                    DataTable dtCompanyList = GetAuthoriseData();

                    // A null table means either a lookup error or no parameter rows; both paths
                    // close the connection, and a null table also raises the setup warning.
                    if (dtCompanyList != null && dtCompanyList.Rows.Count > 0)
                    {                        
                        CloseDB();
                    }
                    else
                    {
                        MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please setup the parameter before Generate IR21.", false);
                        CloseDB();
                    }


                }
            }
            #endregion

        }


        /// <summary>
        /// Loads the IR21 parameter rows authorised for the current user into the "dt_IR21Param"
        /// table of DbConn's dataset. It returns null both when the lookup fails, after showing the
        /// database error and closing the connection, and when the table is missing or empty.
        /// Callers therefore see a failed lookup and an unconfigured parameter the same way, so a
        /// failure shows both prompts. It needs DbConn already open.
        /// </summary>
        private DataTable GetAuthoriseData()
        {
            IR21_REPORT adtEP = new IR21_REPORT();
            bool ret = adtEP.GetAuthorizedData(ref DbConn, true, "dt_IR21Param", EPayrollSession.sUserId);
            if (!ret)
            {
                MsgBox.ErrPrompt(this.Page, DbConn.ErrMsg);
                CloseDB();
                return null;
            }

            if (DbConn.dbDataSet.Tables["dt_IR21Param"] != null && DbConn.dbDataSet.Tables["dt_IR21Param"].Rows.Count > 0)
                return DbConn.dbDataSet.Tables["dt_IR21Param"];
            else
                return null;
        }
        #endregion





        /// <summary>
        /// Reruns the employee count and parameter check. Unlike first load, it leaves the IR21
        /// session keys alone and does not rebuild the year, dates or user query; it uses those
        /// values from Page_Load in this same request, because Page_Load runs before control
        /// events.
        /// </summary>
        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            item.sCompanyCode = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode.ToString().Trim();

            if (item.sCompanyCode.ToUpper() == "ALL")
            {
                JQueryDialogDataSelection();
            }
            else
            {
                JQueryDialogDataSelection("opener");
                if ((EPayrollToken)Session["EPayrollToken"] != null)
                {
                    ePayrollToken = Session["EPayrollToken"] as EPayrollToken;

                    lblUserID.Text = ePayrollToken.SUserId;
                    lblCompany.Text = ePayrollToken.SCompanyCode;
                    lblCompanyName.Text = ePayrollToken.CountryCode;

                    if (ePayrollToken.QueryCode == string.Empty)
                    {
                        lblQuerySelection.Text = "All";
                    }
                    else
                    {
                        lblQuerySelection.Text = ePayrollToken.QueryCode;
                    }

                    item.sXquery = ePayrollToken.XQuery;
                    item.sCompanyCode = ePayrollToken.SCompanyCode;
                }

                    CommonAdapter adtEp = new CommonAdapter();
                    DataTable dtable = new DataTable();
                    OpenDB();

                    bool ret = adtEp.GetAllEmployee_IR21(ref DbConn, false, item, ref dtable);
                    if (dtable != null && dtable.Rows.Count > 0)
                    {
                        lblEmpCount.Text = dtable.Rows.Count.ToString();
                    }
                    else
                    {
                        lblEmpCount.Text = "0";
                    }

                DataTable dtCompanyList = GetAuthoriseData();
                if (dtCompanyList != null && dtCompanyList.Rows.Count > 0)
                {
                    CloseDB();
                }
                else
                {
                    MsgBoxPayroll(this.Page, MessageIcon.Warning, "Please setup the parameter before Generate IR21.", false);
                    CloseDB();
                }
                
            }


        }


    }
}
