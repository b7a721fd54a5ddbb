/*
 * Serves the TP2 entry screen for one employee. Page_Load sets the access right and the field
 * visibility for the session country. The static page methods are called from client script with a
 * parameter dictionary and forward save, update, delete, batch delete, generate and load requests
 * to the employee PCB entry service. Each method builds its own access token from session values.
 * The write methods first open a payroll-run adapter to ask whether the employee's pay period is
 * locked; a locked period returns a JSON string with Result 1 and a message, otherwise the
 * service's string result is returned unchanged.
 */
using CustomDropDown;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.EmpPcbEntryService;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.ePayroll.ReportFlex.Malaysia
{
    public class TP2 : EPayrollBasePage
    {
        #region Protected Member Variables

        protected HtmlForm form1;
        protected Label lblTotalRecordCount;
        protected ePayrollDropDown ddlEmpNo;
        protected DropDownList ddlFilter;
        protected HtmlTable tdInformation;
        protected HtmlTableCell lblForeignerTax;
        protected HtmlInputCheckBox chkForeignerTax;
        protected TextBox txtHiredDate;
        protected HtmlTableCell tdResignationDate;
        protected TextBox txtResignationDate;
        protected HtmlTableCell tdLastPaymentDate;
        protected TextBox txtLastPaymentDate;
        protected HtmlInputHidden hdnAccessRight;
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, before any visibility is set.
            AccessRight("7050", hdnAccessRight);
            // The comparison is exact and case-sensitive. MALAYSIA hides the foreigner tax
            // checkbox and its label and shows the resignation and last payment date cells; any
            // other country hides the whole information table.
            if (EPayrollSession.Country == "MALAYSIA")
            {
                chkForeignerTax.Visible = false;
                lblForeignerTax.Visible = false;
                tdResignationDate.Visible = true;
                tdLastPaymentDate.Visible = true;
            }
            else
            {
                tdInformation.Visible = false;
            }
        }

        #region
        /// <summary>
        /// To Save the new TP2 info to backend. Invoked by client .
        /// </summary>
        [WebMethod()]
        public static string Save(Dictionary<string, object> param)
        {
            // A static page method cannot call the page's instance helpers, so the token is
            // assembled field by field from session state; the same block repeats in each method
            // below.
            AccessTokenDB accessTokenDB = new AccessTokenDB();
            accessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            accessTokenDB.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessTokenDB.User = EPayrollSession.Empno;
            accessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            accessTokenDB.LoginCountry = EPayrollSession.Country;
            accessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            accessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;
            IEmpPcbEntryBAL empTp2BAL = new EmpPcbEntryBALClient();

            PayrollRunAdapter payday_Adapter = new PayrollRunAdapter();
            payday_Adapter.OpenDB();

            // param must carry PERIOD and EMP_NO, or the dictionary lookup throws before any
            // service call; EMP_NO is trimmed, while PERIOD is passed as sent.
            if (payday_Adapter.GetLockPeriodForEmployee(EPayrollSession.Country.ToString().Trim(), LoginSession.Cycle, param["PERIOD"].ToString(), param["EMP_NO"].ToString().Trim()))
            {
                // The adapter is closed on both branches before returning, so it is not held open
                // during the service call.
                payday_Adapter.CloseDB();
                return "[{\"Result\":\"1\",\"Value\":\"Pay Period is locked!\"}]";
            }
            else
            {
                payday_Adapter.CloseDB();
                return empTp2BAL.EmpTp2_Save(accessTokenDB, param);
            }
        }

        /// <summary>
        /// To Update the TP2 info to backend. Invoked by client .
        /// </summary>
        [WebMethod()]
        public static string Update(Dictionary<string, object> param)
        {
            AccessTokenDB accessTokenDB = new AccessTokenDB();
            accessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            accessTokenDB.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessTokenDB.User = EPayrollSession.Empno;
            accessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            accessTokenDB.LoginCountry = EPayrollSession.Country;
            accessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            accessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;
            IEmpPcbEntryBAL empTp2BAL = new EmpPcbEntryBALClient();

            PayrollRunAdapter payday_Adapter = new PayrollRunAdapter();
            payday_Adapter.OpenDB();

            // Same lock gate as Save; only the service operation called afterwards differs.
            if (payday_Adapter.GetLockPeriodForEmployee(EPayrollSession.Country.ToString().Trim(), LoginSession.Cycle, param["PERIOD"].ToString(), param["EMP_NO"].ToString().Trim()))
            {
                payday_Adapter.CloseDB();
                return "[{\"Result\":\"1\",\"Value\":\"Pay Period is locked!\"}]";
            }
            else
            {
                payday_Adapter.CloseDB();
                return empTp2BAL.EmpTp2_Update(accessTokenDB, param);
            }
        }

        /// <summary>
        /// To Delete the TP2 info by id .
        /// </summary>
        [WebMethod()]
        public static string Delete(Dictionary<string, object> param)
        {
            AccessTokenDB accessTokenDB = new AccessTokenDB();
            accessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            accessTokenDB.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessTokenDB.User = EPayrollSession.Empno;
            accessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            accessTokenDB.LoginCountry = EPayrollSession.Country;
            accessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            accessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;
            IEmpPcbEntryBAL empTp2BAL = new EmpPcbEntryBALClient();

            PayrollRunAdapter payday_Adapter = new PayrollRunAdapter();
            payday_Adapter.OpenDB();

            // Same lock gate; a locked period leaves the record untouched and returns Result 1.
            if (payday_Adapter.GetLockPeriodForEmployee(EPayrollSession.Country.ToString().Trim(), LoginSession.Cycle, param["PERIOD"].ToString(), param["EMP_NO"].ToString().Trim()))
            {
                payday_Adapter.CloseDB();
                return "[{\"Result\":\"1\",\"Value\":\"Pay Period is locked!\"}]";
            }
            else
            {
                payday_Adapter.CloseDB();
                return empTp2BAL.EmpTp2_Delete(accessTokenDB, param);
            }
        }

        /// <summary>
        /// Deletes several TP2 records in one service call and skips the periods that are locked.
        /// RECID_LIST and PERIOD_LIST are comma-separated and paired by position, so RECID_LIST
        /// needs at least as many entries as PERIOD_LIST. EMP_NO is one value shared by every
        /// entry.
        /// </summary>
        [WebMethod()]
        public static string DeleteByBatch(Dictionary<string, object> param)
        {
            AccessTokenDB accessTokenDB = new AccessTokenDB();
            // Counts locked periods; at the end it is compared with the number of periods to
            // choose the result.
            int iCount = 0;
            accessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            accessTokenDB.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessTokenDB.User = EPayrollSession.Empno;
            accessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            accessTokenDB.LoginCountry = EPayrollSession.Country;
            accessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            accessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;

            IEmpPcbEntryBAL empTp2BAL = new EmpPcbEntryBALClient();

            PayrollRunAdapter payday_Adapter = new PayrollRunAdapter();
            payday_Adapter.OpenDB();

            string[] recidList = param["RECID_LIST"].ToString().Split(',');
            string[] periodList = param["PERIOD_LIST"].ToString().Split(',');
            string sPeriodTemp = string.Empty;
            if (periodList.Length > 0)
            {
                int iRecId = 0;
                foreach (string sPeriod in periodList)
                {
                    // PERIOD and RecId are overwritten on each pass, so the lock check below reads
                    // the current pair.
                    param["PERIOD"] = sPeriod;
                    param["RecId"] = recidList[iRecId].ToString();
                    if (payday_Adapter.GetLockPeriodForEmployee(EPayrollSession.Country.ToString().Trim(), LoginSession.Cycle, param["PERIOD"].ToString(), param["EMP_NO"].ToString().Trim()))
                    {
                        iCount += 1;
                    }
                    else
                    {
                        // Each unlocked period is appended with its inner single quotes doubled
                        // and followed by quote-comma-quote, building a list meant to sit between
                        // outer quotes. Example: PERIOD_LIST P1,P2,P3 with P2 locked gives
                        // P1','P3',' before trimming.
                        sPeriodTemp += sPeriod.Replace("'", "''") + "','";
                    }
                    iRecId += 1;
                }
                // Drops the final three characters (',') so the example becomes P1','P3. When
                // every period is locked the string stays empty, fails this test, and is still
                // sent as PERIOD_IN.
                if (sPeriodTemp.EndsWith("'"))
                {
                    sPeriodTemp = sPeriodTemp.Substring(0, sPeriodTemp.Length - 3);
                }
                param["PERIOD_IN"] = sPeriodTemp;
                empTp2BAL.EmpTp2_DeleteByBatch(accessTokenDB, param);
            }

            payday_Adapter.CloseDB();

            // Returns Result 1 only when every period was locked. A partial lock returns Result 0
            // after the unlocked periods have been sent for deletion.
            if (iCount == periodList.Length)
            {
                return "[{\"Result\":\"1\",\"Value\":\"Pay Periods are locked!\"}]";
            }
            return "[{\"Result\":\"0\",\"Value\":\"\"}]";
        }

        /// <summary>
        /// Same lock gate as Save, after which the request goes to the service's generate
        /// operation.
        /// </summary>
        [WebMethod()]
        public static string Generate(Dictionary<string, object> param)
        {
            AccessTokenDB accessTokenDB = new AccessTokenDB();
            accessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            accessTokenDB.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessTokenDB.User = EPayrollSession.Empno;
            accessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            accessTokenDB.LoginCountry = EPayrollSession.Country;
            accessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            accessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;
            IEmpPcbEntryBAL empTp2BAL = new EmpPcbEntryBALClient();

            PayrollRunAdapter payday_Adapter = new PayrollRunAdapter();
            payday_Adapter.OpenDB();

            // The lock check uses the single PERIOD and EMP_NO sent by the client.
            if (payday_Adapter.GetLockPeriodForEmployee(EPayrollSession.Country.ToString().Trim(), LoginSession.Cycle, param["PERIOD"].ToString(), param["EMP_NO"].ToString().Trim()))
            {
                payday_Adapter.CloseDB();
                return "[{\"Result\":\"1\",\"Value\":\"Pay Period is locked!\"}]";
            }
            else
            {
                payday_Adapter.CloseDB();
                return empTp2BAL.EmpTp2_Generate(accessTokenDB, param);
            }
        }

        /// <summary>
        /// To get the TP2 detail information by emp num. Invoked by client
        /// </summary>
        [WebMethod()]
        public static string gv_DataBind(Dictionary<string, object> param)
        {
            AccessTokenDB accessTokenDB = new AccessTokenDB();
            accessTokenDB.SqlServer = EPayrollSession.SqlServerName;
            accessTokenDB.CompanyKey = Lorrerex.WebUtil.LoginSession.Company;
            accessTokenDB.User = EPayrollSession.Empno;
            accessTokenDB.IsEncrypt = EPayrollSession.IsEncrypt;
            accessTokenDB.LoginCountry = EPayrollSession.Country;
            accessTokenDB.LoginProfile = EPayrollSession.sProfileID;
            accessTokenDB.DefaultCompany = EPayrollSession.sCompanyCode;
            IEmpPcbEntryBAL empTp2BAL = new EmpPcbEntryBALClient();

            // Stores the requested employee as the session's selected employee, so the choice
            // outlasts this call.
            EPayrollSession.SelectedEmpNo = param["EMP_NO"].ToString();
            // Add throws if the client already sent COUNTRY, EMPCODE, isHideWage or wQuery, so
            // these keys must come only from here; EMPCODE repeats EMP_NO.
            param.Add("COUNTRY", EPayrollSession.Country);
            param.Add("EMPCODE", param["EMP_NO"].ToString());
            param.Add("isHideWage", EPayrollSession.sIsWageHIde);
            param.Add("wQuery", EPayrollSession.WQuery);
            return empTp2BAL.EmpTp2_Get_By_EmpNo(accessTokenDB, param);
        }
        #endregion
    }
}
