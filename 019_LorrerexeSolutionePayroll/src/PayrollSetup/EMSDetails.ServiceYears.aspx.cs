/*
 * Code-behind for the employee details page that loads an employee picked by ID and shows their
 * age and service length. The load handler finds the ID in a table cached in ViewState, then opens
 * the shared connection, binds the details and closes it again. The age and service helpers count
 * whole months from a date field up to the page's `syear`/`smonth` values. The fund-code buttons
 * record a yes/no answer in ViewState and then run the save handler. The setup-table helper adds
 * the employee to a setup table only when the EPF flag is set.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Lorrerex.eSolution.ePayroll.Class;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Core;
using ReportWriterAdapter = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterAdapter;
using ReportWriterProfileItem = Lorrerex.eSolution.ePayroll.Adapters.ReportWriterProfileItem;

namespace Lorrerex.eSolution.ePayroll.PayrollSetup
{
    public partial class EMSDetails : EPayrollBasePage
    {
        /// <summary>
        /// Page-level settings with sentinel defaults such as "NONE" or "F"; ASP.NET builds a new
        /// page instance for each request, so these start from the defaults on every postback.
        /// </summary>
        string sIsAccessQuery = string.Empty;
        string sCompanyCode = "NONE";
        string sDefaultTenure = "NONE";
        string sIsSemiMonth = "F";
        string sPayType = "SN";
        string sShiftWorker = "F";
        string sEpayCusTORMENEX = string.Empty;
        string sCompanyProfileCode = string.Empty;
        string sRetiredAge = string.Empty;
        string sShowDropdownList = "";
        ArrayList sArrCompanyStatutory = new ArrayList();
        string sCompanyCPFAcc = string.Empty;
        string sFundCodeGen = string.Empty;
        string IsEaddress = string.Empty;
        string currencycode = string.Empty;
        string sMultiCur = string.Empty;
        string sProjectYear = "";

        /// <summary>
        /// Shared by the handlers in this class; `UpdateSetupTable` re-creates it if it has been
        /// set to null.
        /// </summary>
        EmployeeAdapter adtEmp = new EmployeeAdapter();
        UserProfileAdapter adtUser = new UserProfileAdapter();

        ReportWriterProfileItem itemProfileItem = new ReportWriterProfileItem();
        ReportWriterAdapter itemReportWriter = new ReportWriterAdapter();
        EMSGlobal adtEmsGlobal = new EMSGlobal();
        Lorrerex.PayrollCore.Lib.Library lib = new Lorrerex.PayrollCore.Lib.Library();
        private Lorrerex.eSolution.ePayroll.Adapter.GlobalSetting_TORMENEX adtTORMENEX = new Lorrerex.eSolution.ePayroll.Adapter.GlobalSetting_TORMENEX();

        protected void btnEmploeeLoadData_Click(object sender, EventArgs e)
        {
            // A typed ID takes precedence; the ID kept in ViewState from an earlier load is used
            // only when the box is empty.
            empID = txtEmployeeIDSearch.Text;
            if (String.IsNullOrEmpty(empID) && ViewState["vsEmpNo"] != null)
            {
                empID = (string)ViewState["vsEmpNo"];
            }
            if (!String.IsNullOrEmpty(empID))
            {
                // The employee list is read from ViewState, not the database, so it must have been
                // stored under "dtTemp" beforehand.
                dtTemp = (DataTable)ViewState["dtTemp"];
                DataView dvData = new DataView(dtTemp);
                // Single quotes are doubled because DataView filter expressions delimit string
                // literals with them; an ID such as O'NEIL becomes `EMP_NO='O''NEIL'`.
                dvData.RowFilter = "EMP_NO='" + empID.Trim().Replace("'", "''") + "'";

                if (dvData == null || dvData.Count == 0)
                {
                    JqueryMsgBox(this.Page, false, empID + " id not found. Please type correct ID.", "EMS-DETAILS", false);
                    // Clearing the remembered ID stops a later empty search from reloading an ID
                    // that failed. The early return leaves the search boxes unchanged.
                    ViewState["vsEmpNo"] = null;
                    return;
                }

                // The row's SRNO becomes the current position and is kept in ViewState so later
                // postbacks know which record is shown.
                intCurIndex = Lorrerex.eSolution.Class.Extensions.ToInt(dvData[0]["SRNO"]);
                empName = dvData[0]["EMP_NAME"].ToString().Trim();
                ViewState["intCurIndex"] = intCurIndex;

                // The connection is opened only around the binding calls and closed straight
                // after.
                OpenDB();
                DetailDataBind(empID);
                SetDirtyOff();
                MoveButtonDisable();
                // The valid-year choice is only editable once a passport issue date is present.
                if (dtpPassportIssueDate.Text == string.Empty)
                {
                    ddlValidYear.Enabled = false;
                }
                else
                {
                    ddlValidYear.Enabled = true;
                }
                CloseDB();
                // The chosen ID is also placed in Session so it stays available beyond this page's
                // ViewState.
                Session["empIDSelected"] = empID;
            }

            // Writes the resolved ID and name back into the search boxes, so an ID restored from
            // ViewState becomes visible.
            if (!String.IsNullOrEmpty(empID))
            {
                txtEmployeeIDSearch.Text = empID;
            }
            if (!String.IsNullOrEmpty(empName))
            {
                txtEmployeeSearchName.Text = empName;
            }
        }

        protected void btnFundCodeYes_Click(object sender, EventArgs e)
        {
            // The answer is stored in ViewState before calling the save handler, so that handler
            // can read the choice during this postback.
            ViewState["FundCode"] = "1";
            btnDetailSave_Click(sender, e);
        }
        protected void btnFundCodeNo_Click(object sender, EventArgs e)
        {
            ViewState["FundCode"] = "0";
            btnDetailSave_Click(sender, e);
        }

        /// <summary>
        /// Counts calendar months from the birth month to `syear`/`smonth`, ignoring days, and adds
        /// one so the current month is included. Born March 1990 with a current date of May 2024:
        /// 2024*12+5 − (1990*12+3) = 410 months, which is 34 years plus 2, and adding 1 gives "34
        /// year(s) 3 month(s)".
        /// </summary>
        private void CalculateAge()
        {
            if (!string.IsNullOrEmpty(dtpDateofBirth.Text))
            {
                // `Convert.ToDateTime` parses with the current culture and throws if the text is
                // not a date.
                DateTime dt = System.Convert.ToDateTime(dtpDateofBirth.Text);
                int intYear = dt.Year;
                int intMonth = dt.Month;
                int intMonthsFromBirthYear = intYear * 12 + intMonth;

                int intNowMonths = Lorrerex.eSolution.Class.Extensions.ToInt(syear) * 12 + Lorrerex.eSolution.Class.Extensions.ToInt(smonth);

                int intTotalMonths = intNowMonths - intMonthsFromBirthYear;
                int intActualYear = intTotalMonths / 12;
                int intActualMonth = intTotalMonths % 12;
                intActualMonth = intActualMonth + 1;

                // When the +1 pushes the month count to 12, the value rolls over into a whole year
                // and the months part is left out. A remainder of 11 therefore shows as one extra
                // year with no months.
                if (intActualMonth == 12)
                {
                    intActualYear = intActualYear + 1;
                    intActualMonth = 0;
                    lblAgeOfEmployee.Text = intActualYear + " year(s) ";
                }
                else
                {
                    lblAgeOfEmployee.Text = intActualYear + " year(s) " + intActualMonth + " month(s)";
                }
                lblAgeOfEmployee.Visible = true;
            }
            else
            {
                lblAgeOfEmployee.Visible = false;
            }
        }

        /// <summary>
        /// Uses the same month arithmetic as `CalculateAge`, once for the hire date and once for
        /// the original hire date. Each label is shown or hidden on its own, depending only on
        /// whether its own date field has text.
        /// </summary>
        private void GetServiceYear()
        {
            if (!string.IsNullOrEmpty(dtpHiredDateDetail.Text))
            {
            
                DateTime dtServiceYear = System.Convert.ToDateTime(dtpHiredDateDetail.Text);
                int intYear = dtServiceYear.Year;
                int intMonth = dtServiceYear.Month;
                int intMonthsFromBirthYear = intYear * 12 + intMonth;

                int intNowMonths = Lorrerex.eSolution.Class.Extensions.ToInt(syear) * 12 + Lorrerex.eSolution.Class.Extensions.ToInt(smonth);

                int intTotalMonths = intNowMonths - intMonthsFromBirthYear;
                int intActualYear = intTotalMonths / 12;
                int intActualMonth = intTotalMonths % 12;
                intActualMonth = intActualMonth + 1;

                if (intActualMonth == 12)
                {
                    intActualYear = intActualYear + 1;
                    intActualMonth = 0;
                    lblServiceYear.Text = intActualYear + " year(s) ";
                }
                else
                {
                    lblServiceYear.Text = intActualYear + " year(s) " + intActualMonth + " month(s)";
                }

                lblServiceYear.Visible = true;
            }
            else
            {
                lblServiceYear.Visible = false;
            }

            if (!string.IsNullOrEmpty(dtpOriginalHiredDate.Text))
            {
                DateTime dtOlgServiceYear = System.Convert.ToDateTime(dtpOriginalHiredDate.Text);
                int intOlgYear = dtOlgServiceYear.Year;
                int intOlgMonth = dtOlgServiceYear.Month;
                int intOlgMonthsFromBirthYear = intOlgYear * 12 + intOlgMonth;

                int intOlgNowMonths = Lorrerex.eSolution.Class.Extensions.ToInt(syear) * 12 + Lorrerex.eSolution.Class.Extensions.ToInt(smonth);

                int intOlgTotalMonths = intOlgNowMonths - intOlgMonthsFromBirthYear;
                int intOlgActualYear = intOlgTotalMonths / 12;
                int intOlgActualMonth = intOlgTotalMonths % 12;
                intOlgActualMonth = intOlgActualMonth + 1;

                if (intOlgActualMonth == 12)
                {
                    intOlgActualYear = intOlgActualYear + 1;
                    intOlgActualMonth = 0;
                    lblOriginalServiceYear.Text = intOlgActualYear + " year(s) ";
                }
                else
                {
                    lblOriginalServiceYear.Text = intOlgActualYear + " year(s) " + intOlgActualMonth + " month(s)";
                }

                lblOriginalServiceYear.Visible = true;
            }
            else
            {
                lblOriginalServiceYear.Visible = false;
            }
        }

        /// <summary>
        /// Builds the key set (ID, name, e-mail, company) and, only when `bIsEPF` is true, inserts
        /// a setup row if none exists yet. It uses the shared `DbConn` without opening it.
        /// </summary>
        protected void UpdateSetupTable(string sEmpNo, string sEmpName, string sEmail, bool bIsEPF)
        {
            int iCount = 0;
            Dictionary<string, object> dictCon = new Dictionary<string, object>();
            dictCon.Add("EMP_NO", sEmpNo);
            dictCon.Add("EMP_NAME", sEmpName);
            dictCon.Add("EMAIL", sEmail);

            // The company is the database named in the session's DbToken, or else the
            // "SqlDatabase" app setting, or else an empty string.
            string sCompany = (Session["DbToken"] != null && !String.IsNullOrEmpty(((Lorrerex.DbUtil.DbToken)Session["DbToken"]).Database))
               ? ((Lorrerex.DbUtil.DbToken)Session["DbToken"]).Database
                   : (System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"] != null)
                  ? System.Configuration.ConfigurationManager.AppSettings["SqlDatabase"].ToString()
               : "";
            dictCon.Add("COMPANY", sCompany);

            if (bIsEPF)
            {
                adtEmp = (adtEmp != null ? adtEmp : new EmployeeAdapter());
                // If the lookup itself reports failure, the connection is closed and nothing is
                // inserted. On the success path the connection is left open for the caller.
                if (!adtEmp.IsEmployeeInSetup(ref DbConn, false, dictCon, ref iCount))
                {
                    CloseDB();
                    return;
                }
                // A count of zero or less means no existing row, so the insert runs at most once
                // per call.
                if (iCount <= 0)
                {
                    adtEmp.InsertSetupTable(ref DbConn, false, dictCon);
                }
            }
        }

        protected void btnActiveResign_Click(object sender, EventArgs e)
        {
            // The query value is the literal text "isResignEmp", URL-encoded, passed to the
            // activation page.
            Response.Redirect("../PayrollSetup/ActivateEmployee.aspx?isResignEmp=" + HttpContext.Current.Server.UrlEncode("isResignEmp"));
        }
    }
}
