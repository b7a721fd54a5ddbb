/*
 * Drives a payroll pre-processing screen for one period, filtered by the session's query,
 * wage-hide and company settings. Page_Load rebuilds that filter into sUserQueries on every
 * request, so each button handler works on the current session selection. RefreshUI shows how many
 * filtered employees already have generated data against how many can be processed, plus the two
 * allowance percentages. The buttons update those percentages, generate data after a pay-group
 * check, clear generated data and then run the standard period clear, or record table references
 * before moving to the transfer page. Each handler closes its connection before calling RefreshUI,
 * whose helpers each open and close their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.ePayroll;
using SelvonexPayroll.QueryModel;
using SelvonexPayroll.Service;
using Lorrerex.eSolution.ePayroll.Core;
using System.Data;
using Lorrerex.eSolution.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.DbUtil;
using System.Text;
using System.Configuration;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using System.ServiceModel;
using Lorrerex.Misc;
using Lorrerex.Web.Misc;

namespace Lorrerex.eSolution.ePayroll.Customization.SelvonexPayroll
{
    public partial class Selvonex_PreProcessPayroll : EPayrollBasePage
    {
        /// <summary>
        /// Set only in RefreshUI and used to build the "generated / total" label; the page object
        /// is created fresh for each request, so neither count survives a postback.
        /// </summary>
        private int iTotalCnt = 0;
        private int iGeneratedEmpCnt = 0;
        /// <summary>
        /// Holds the session's QueryCode, or "ALL" when it is blank, for display only.
        /// </summary>
        private string sSelectedQueryName = string.Empty;
        /// <summary>
        /// SQL condition text appended to the services' employee queries. It is rebuilt in
        /// Page_Load before any click handler runs, so handlers never see a stale filter.
        /// </summary>
        private string sUserQueries = "";
        /// <summary>
        /// Read from the login session on each request. ClearPayroll passes it by ref to
        /// InitializeData and GetQueryDetails, so those calls may overwrite it for the rest of the
        /// request.
        /// </summary>
        private string PERIOD = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            string Xquery1 = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).XQuery;
            string Uquery = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).WQUERY;
            string wageHide = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SIsWageHIde;

            // Maps the wage-hide flag to a condition. "Y" keeps only employees whose EMP_NO is
            // blank. "Q" excludes employees matched by Uquery: with Uquery " AND DEPT='X'" it
            // yields " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>''
            // AND DEPT='X') ". "N" adds nothing. Any other value is appended exactly as read.
            if (wageHide == "Y")
                wageHide = " AND EMPLOYEE.EMP_NO = '' ";
            else if (wageHide == "Q")
                wageHide = " AND EMPLOYEE.EMP_NO NOT IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO<>'' " + Uquery + ") ";
            else if (wageHide == "N")
                wageHide = "";

            string sCpyQuery = string.Empty;
            // Narrows to one company only when a code is set and is not "ALL"; "C01" becomes " AND
            // EMPLOYEE.COMPANY_CODE='C01' ".
            if ((((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "") && (((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode != "ALL"))
                sCpyQuery = " AND EMPLOYEE.COMPANY_CODE='" + ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SCompanyCode + "' ";

            // The wage-hide and company pieces start with " AND", so the combined text extends an
            // existing WHERE clause rather than starting one.
            sUserQueries = wageHide + Xquery1 + Uquery + sCpyQuery;

            PERIOD = Lorrerex.WebUtil.LoginSession.Period;

            // On a postback, the click handler refreshes the labels itself after making its
            // changes. This keeps the text boxes from being overwritten before the handler reads
            // what the user typed.
            if (!IsPostBack)
            {
                RefreshUI();
            }

            JqueryConfirmDialog(85);
        }

        private void RefreshUI()
        {
            // Both counts use the same PERIOD and sUserQueries. The total also depends on the
            // radio selection, because GetEmpList passes it as isReprocessAll.
            iTotalCnt = GetEmpList().Count();
            iGeneratedEmpCnt = GetGeneratedEmpList().Count();
            sSelectedQueryName = !string.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).QueryCode) ? ((EPayrollToken)Session["EPayrollToken"]).QueryCode : "ALL";

            BindAllowPercent();

            lblPeriod.InnerHtml = PERIOD;
            lblQueryTypeandName.InnerText = sSelectedQueryName.ToUpper().Trim();
            // For example, 12 generated out of 40 eligible shows "12 / 40".
            lblempcount.InnerText = iGeneratedEmpCnt.ToString() + " / " + iTotalCnt.ToString();
            lblCompanySelect.InnerText = EPayrollSession.sCompanyCode.ToUpper().Trim();
        }

        private void BindAllowPercent()
        {
            OpenDB();
            SelvonexService service = new SelvonexService(DbConn);
            var DbAllow = service.GetAllowPercent();
            // First throws InvalidOperationException if no row has this CODE. Each text box shows
            // the CODE_DESC value of the matching row.
            txtOTA.Text = DbAllow.Where(x => x.CODE == "OTA_PERCENT").Select(x => x.CODE_DESC).First();
            txtLeavePay.Text = DbAllow.Where(x => x.CODE == "LEAVEPAY_PERCENT").Select(x => x.CODE_DESC).First();
            CloseDB();
        }


        /// <summary>
        /// Returns the employee numbers that generation would process. isReprocessAll is true only
        /// when the first radio option is selected.
        /// </summary>
        private IEnumerable<string> GetEmpList()
        {
            OpenDB();
            GenerateService service = new GenerateService(DbConn);

            var genQueryVM = new global::SelvonexPayroll.QueryModel.GenerateQuery()
            {
                Period = PERIOD,
                isReprocessAll = rbList.SelectedIndex == 0 ? true : false,
                UserQueries = sUserQueries
            };

            var emps = service.GetEmpListToProcess(genQueryVM);
            // ToList loads the numbers into memory before CloseDB, so the caller never enumerates
            // over a closed connection.
            var empList = emps.Select(x => x.EMP_NO).ToList();

            CloseDB();

            return empList;
        }

        /// <summary>
        /// Lists employees that already have generated data for the period under the same filter,
        /// which gives the numerator of the count label.
        /// </summary>
        private IEnumerable<string> GetGeneratedEmpList()
        {
            OpenDB();
            SelvonexService service = new SelvonexService(DbConn);

            var procQueryVM = new PreProcessQuery()
            {
                Period = PERIOD,
                UserQueries = sUserQueries
            };

            var emps = service.GetGeneratedEmpList(procQueryVM);
            var empList = emps.Select(x => x.EMP_NO).ToList();

            CloseDB();

            return empList;
        }

        /// <summary>
        /// Saves both text box values. A success message appears only when the update reports more
        /// than zero affected rows; zero shows nothing, and an exception shows its message.
        /// </summary>
        protected void btnUpdateSetting_Click(object sender, EventArgs e)
        {
            try
            {
                OpenDB();
                SelvonexService service = new SelvonexService(DbConn);
                var proc = service.UpdateAllowancPercent(txtOTA.Text, txtLeavePay.Text);
                if (proc > 0)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Allowance Setting Updated Successfully", false);
                }
                CloseDB();
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, ex.Message.ToString(), false);
            }
        }

        /// <summary>
        /// Generation runs only if pay-group validation returns nothing. The connection is closed
        /// before RefreshUI, because its helpers open their own.
        /// </summary>
        protected void btnProcess_Click(object sender, EventArgs e)
        {
            try
            {
                OpenDB();
                GenerateService genService = new GenerateService(DbConn);

                var genQueryVM = new global::SelvonexPayroll.QueryModel.GenerateQuery()
                {
                    Period = PERIOD,
                    isReprocessAll = rbList.SelectedIndex == 0 ? true : false,
                    UserQueries = sUserQueries
                };

                var isValidPayGroupData = genService.ValidatePayGroup(genQueryVM);

                // Any returned row, meaning any employee with an invalid pay group, blocks
                // generation for the whole selection.
                if (isValidPayGroupData!=null && isValidPayGroupData.Count() > 0)
                {
                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, "Employee's PayGroup are invalid: ", false);

                }
                else
                {
                    var result = genService.GenerateData(genQueryVM);
                    // The generated rows can repeat an employee, so Distinct counts people: rows
                    // for E1, E1 and E2 report a count of 2.
                    var empList = result.Select(x => x.EmpNo).Distinct();

                    MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Success, "Processsed Successfully. Employee Count: " + empList.Count().ToString(), false);
                }

                CloseDB();
                RefreshUI();
            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, ex.Message.ToString(), false);
            }
        }

        /// <summary>
        /// Clears generated data for the period and filter. isReprocessAll is left at its default
        /// because the radio choice does not apply here. Then ClearPayroll runs the standard period
        /// clear, and the counts are refreshed.
        /// </summary>
        protected void btnClear_Click(object sender, EventArgs e)
        {
            try
            {
                OpenDB();
                GenerateService genService = new GenerateService(DbConn);

                var genQueryVM = new global::SelvonexPayroll.QueryModel.GenerateQuery()
                {
                    Period = PERIOD,
                    UserQueries = sUserQueries
                };

                var result = genService.ClearDataPeriodNQueries(genQueryVM);

                CloseDB();

                // Called after CloseDB, because ClearPayroll works through its own
                // PayrollRunAdapter connections rather than DbConn.
                ClearPayroll();
                RefreshUI();

            }
            catch (Exception ex)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Error, ex.Message.ToString(), false);
            }
        }

        /// <summary>
        /// Records table references for the filtered employees, then copies the login token's
        /// period and cycle into session keys before redirecting. There is no try/catch, so a
        /// failure here is not shown through MsgBoxPayroll.
        /// </summary>
        protected void btnRedirect_Click(object sender, EventArgs e)
        {
            OpenDB();
            SelvonexService service = new SelvonexService(DbConn);

            var procQueryVM = new PreProcessQuery()
            {
                Period = PERIOD,
                UserQueries = sUserQueries
            };

            var sals = service.InsertTableRef(procQueryVM);
            CloseDB();

            LoginToken myToken = this.Session["LoginToken"] as LoginToken;

            Session["PERIODIMPORTPROC"] = myToken.Period;
            Session["CYCLEIMPORTPROC"] = myToken.Cycle;

            // Response.Redirect(string) ends the current response, so nothing after this line
            // runs.
            Response.Redirect(@"../../Payroll/PayrollTransfer.aspx");
        }

        /// <summary>
        /// Performs the standard period clear. It resolves the cycle, query strings and country,
        /// stops if the period is locked, writes audit rows, clears inside a transaction while
        /// excluding locked companies and employees, then recalculates leave encashment. Every
        /// outcome is reported through a message box, not returned.
        /// </summary>
        protected void ClearPayroll()
        {
            Dictionary<string, object> exparam = new Dictionary<string, object>();
            User user = new User();
            UserAccessService.UserAccessBALClient userService = new UserAccessService.UserAccessBALClient();
            user.UserID = EPayrollSession.sUserId;
            user.Profile.Code = "";

            PayrollRunAdapter payrollRunAdapter = new PayrollRunAdapter();
            payrollRunAdapter.OpenDB();

            string sErrMsg = "";
            string sACCESS_EMP_NO = string.Empty;

            string sCYCLE = string.Empty;
            string sCOUNTRY = string.Empty;
            string sDBCONN = string.Empty;
            string sPERIOD = string.Empty;
            string sXQuery = string.Empty;
            string sUQuery = string.Empty;
            string sEXQuery = string.Empty;
            string sDQuery = string.Empty;
            string sNQuery = string.Empty;
            string sBATCHGROUP = string.Empty;
            string sFYQuery = string.Empty;

            Lorrerex.PayrollCore.Lib.Library lib = new Lorrerex.PayrollCore.Lib.Library();
            // Takes the year from the first four characters of PERIOD, so PERIOD must be at least
            // four characters long. A period starting "2024" gives 2024-01-01 to 2024-12-31.
            DateTime dtFYStart = lib.ResetDateTime("01", "01", PERIOD.Substring(0, 4));
            DateTime dtFYEnd = lib.ResetDateTime("12", "31", PERIOD.Substring(0, 4));
            string strDtFYStart = dtFYStart.ToString("yyyy-MM-dd");

            // Keeps employees hired by year end who were either last paid on or after year start,
            // or have no last-payment date (NULL or 01/01/1900).
            sFYQuery = " AND EMPLOYEE.HIRED_DATE <= '" + dtFYEnd.ToString("yyyy-MM-dd") + "' AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + strDtFYStart + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') ";

            payrollRunAdapter.CloseDB();
            payrollRunAdapter = new PayrollRunAdapter();
            payrollRunAdapter.OpenDB();

            sBATCHGROUP = "DEFAULT";
            // InitializeData fills the cycle, query strings, country, connection string and error
            // text for batch group DEFAULT through ref parameters. GetQueryDetails may then
            // replace sXQuery, sUQuery, PERIOD and sCYCLE, so every later filter uses these
            // values.
            payrollRunAdapter.InitializeData("E", sBATCHGROUP, ref sCYCLE, ref PERIOD, ref sXQuery, ref sUQuery, ref sDQuery, ref sCOUNTRY, ref sDBCONN, ref sErrMsg, ref sPERIOD, ref sEXQuery, ref sNQuery, ref sACCESS_EMP_NO);
            payrollRunAdapter.GetQueryDetails(ref sXQuery, ref sUQuery, ref PERIOD, ref sCYCLE);
            payrollRunAdapter.CloseDB();
            string sLockDescription = string.Empty;
            // A positive result means the period is locked for this country. The method warns and
            // returns before any audit row or data change.
            if (payrollRunAdapter.GetLockPeriodValue(sErrMsg, sCOUNTRY, PERIOD) > 0)
            {
                MsgBoxPayroll(this.Page, EPayrollBasePage.MessageIcon.Warning, "Pay Period is locked!", false);
                payrollRunAdapter.CloseDB();
                return;
            }

            try
            {
                this.Session["ProcessStatus"] = null;
                // Its CONNECTIONS and TRANSACTIONS feed the audit writer, and its connection is
                // closed on both the success path and the error path below.
                Lorrerex.PayrollCore.Core.PAYROLL_MAIN payrollmain = new Lorrerex.PayrollCore.Core.PAYROLL_MAIN(PERIOD, sCYCLE, sDBCONN, sEXQuery, sNQuery, sACCESS_EMP_NO);
                exparam = new Dictionary<string, object>();
                payrollmain.BATCH_GROUP = sBATCHGROUP;
                payrollmain.COUNTRY = sCOUNTRY;
                payrollmain.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";

                //Add audit trail
                Lorrerex.PayrollCore.DataAccess._AUDIT _audit = new Lorrerex.PayrollCore.DataAccess._AUDIT(payrollmain.CONNECTIONS, payrollmain.TRANSACTIONS);
                // This audit row is written on every clear that passes the lock check. A cycle of
                // "M" records CLEAR MID MONTH; any other cycle records CLEAR END MONTH.
                _audit.AddNew();
                _audit.TABLENAME = "P_HTRX";
                _audit.FIELDNAME = "CLEAR NORMAL RUN";
                _audit.OLD_VALUE = _audit.OLD_VALUE;
                _audit.NEW_VALUE = _audit.NEW_VALUE;
                _audit.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                _audit.TRANSTAMP = DateTime.Now;
                _audit.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                _audit.OP = "PROCESS";
                if (sCYCLE.Trim() == "M")
                    _audit.OP_DESC = "CLEAR MID MONTH";
                else
                    _audit.OP_DESC = "CLEAR END MONTH";
                _audit.OTHER_DESC = (EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "");
                _audit.PERIOD = PERIOD;
                _audit.CYCLE = sCYCLE;
                _audit.Save();

                // A second audit row is written only when both query strings are non-empty, and it
                // stores their combined text in OTHER_DESC.
                if (!string.IsNullOrEmpty(sXQuery) && !string.IsNullOrEmpty(sUQuery))
                {
                    _audit.AddNew();
                    _audit.TABLENAME = "P_HTRX";
                    _audit.FIELDNAME = "CLEAR QUERY.";
                    _audit.OLD_VALUE = !string.IsNullOrEmpty(sUQuery) && sUQuery.Trim() != "" ? "UQUERY" : "";
                    _audit.NEW_VALUE = !string.IsNullOrEmpty(sXQuery) && sXQuery.Trim() != "" ? "XQUERY" : "";
                    _audit.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                    _audit.TRANSTAMP = DateTime.Now;
                    _audit.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                    _audit.OP = "PROCESS";
                    if (sCYCLE.Trim() == "M")
                        _audit.OP_DESC = "CLEAR SETTINGS M";
                    else
                        _audit.OP_DESC = "CLEAR SETTINGS E";

                    _audit.OTHER_DESC = sXQuery + sUQuery;
                    _audit.PERIOD = PERIOD;
                    _audit.CYCLE = sCYCLE;
                    _audit.Save();
                }

                _audit = null;


                // -------------------------------------------------

                string msg = "";
                try
                {

                    // A new adapter owns the transaction. All the lock queries and the clear
                    // itself run on it, and it is committed before the leave-encashment step
                    // starts.
                    payrollRunAdapter = new PayrollRunAdapter();
                    payrollRunAdapter.OpenDB();
                    payrollRunAdapter.DB.dbTrans = payrollRunAdapter.DB.dbConn.BeginTransaction();

                    msg += "Cleared successfully!";
                    string query = string.Empty;

                    DataTable dtCpy = new DataTable();

                    // multicountry-------------------------------------------------------------
                    if (EPayrollSession.sCompanyCode == "ALL")
                    {
                        // Runs only for an "ALL" company selection. It fetches each affected
                        // company's lock flag for this period and country. LOCK DESC puts locked
                        // companies first, so they take the lowest "@n" numbers in the message.
                        query = "SELECT COMPANY_CODE,LOCK FROM COMPANIES_COUNTRIES_LOCK \r\n" +
                                " WHERE COMPANY_CODE IN (SELECT DISTINCT (COMPANY_CODE) COMPANY_CODE FROM EMPLOYEE \r\n" +
                                " WHERE EMP_NO IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " +
                                sXQuery + sUQuery + sDQuery + sFYQuery + ")) \r\n" +
                                " AND LOCKPERIOD = '" + PERIOD + "' \r\n" +
                                " AND COUNTRY = '" + EPayrollSession.Country + "' ORDER BY LOCK DESC,COMPANY_CODE";

                        // On failure the adapter rolls back and the error text is thrown. The
                        // inner catch then tries another rollback and closes the audit connection
                        // before the outer catch shows the message.
                        if (!payrollRunAdapter.DB.FillTable(query, true, ref dtCpy))
                        {
                            payrollRunAdapter.Rollback();
                            throw new Exception(payrollRunAdapter.ErrMsg);

                        }
                    }

                    System.Text.StringBuilder sbCpy = new System.Text.StringBuilder();
                    string cpycode = string.Empty;
                    string compXQry = string.Empty;
                    DataTable dtEmp = new DataTable();
                    DataTable dtEmployee = new DataTable();
                    string skipedCpy = string.Empty;

                    // When companies were found, locked ones are only noted and skipped. Each
                    // unlocked company adds its individually locked employees (IS_LOCK = 1 in
                    // YTDEMPL) to dtEmp. Otherwise the session company is queried directly.
                    if (dtCpy != null && dtCpy.Rows.Count > 0)
                    {
                        // multicountry locked employee---------------------
                        for (int i = 0; i < dtCpy.Rows.Count; i++)
                        {
                            cpycode = dtCpy.Rows[i]["COMPANY_CODE"].ToString().Trim();
                            if (Convert.ToBoolean(dtCpy.Rows[i]["LOCK"]))
                            {
                                sbCpy.Append("@" + (i + 1).ToString() + " : Company Code [" + cpycode + "] : Skipped (LOCKED)" + "\r\n");
                                // Builds a quoted list with a trailing separator: locked companies
                                // A and B give "A','B','", which is trimmed by three characters
                                // further down.
                                skipedCpy = skipedCpy + cpycode + "','";
                                

                            }
                            else
                            {
                                query = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = '" + PERIOD + "' AND CYCLE ='" + sCYCLE + "' and IS_LOCK = 1 \r\n" +
                                       " AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " +
                                       sXQuery + sUQuery + sDQuery + sFYQuery + "\r\n" +
                                       " AND COMPANY_CODE = '" + cpycode + "')";
                                if (!payrollRunAdapter.GetLockedEmployee(ref dtEmployee, query, true))
                                {
                                    payrollRunAdapter.Rollback();
                                    throw new Exception(payrollRunAdapter.ErrMsg);

                                }

                                // Adds EMP_CODE on first use. Each Merge then appends that
                                // company's locked employees, so dtEmp collects them across all
                                // companies.
                                if (dtEmp == null || dtEmp.Columns.Count == 0)
                                {
                                    System.Data.DataColumn dc = new System.Data.DataColumn("EMP_CODE", typeof(string));
                                    dtEmp.Columns.Add(dc);
                                }
                                dtEmp.Merge(dtEmployee);
                            }
                        }
                    }
                    else
                    {
                        cpycode = EPayrollSession.sCompanyCode;
                        query = "SELECT EMP_CODE FROM YTDEMPL WHERE PERIOD = '" + PERIOD + "' AND CYCLE ='" + sCYCLE + "' and IS_LOCK = 1 \r\n" +
                                       " AND EMP_CODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE EMP_NO <>'' " +
                                       sXQuery + sUQuery + sDQuery + sFYQuery + "\r\n" +
                                       " AND COMPANY_CODE = '" + cpycode + "')";
                        if (!payrollRunAdapter.GetLockedEmployee(ref dtEmp, query, true))
                        {
                            payrollRunAdapter.Rollback();
                            throw new Exception(payrollRunAdapter.ErrMsg);

                        }
                    }

                    if (skipedCpy != string.Empty)
                    {
                        msg += "Clear successful.But some of Company(s) is locked." + "\r\n" +
                            "-------------------------------------------------" + "\r\n" + sbCpy.ToString();
                    }


                    if (dtEmp != null && dtEmp.Rows.Count > 0)
                    {
                        sbCpy.Clear();
                        Boolean lockflag = false;
                        // Locked employees E1 and E2 give "E1','E2", so the clause becomes NOT IN
                        // ('E1','E2'). compXQry is assigned here and the company exclusion is
                        // appended after it.
                        string emplockedstring = string.Join("','", dtEmp.AsEnumerable().Select(x => x.Field<string>("EMP_CODE").ToString().Trim()).ToArray());
                        compXQry = " AND EMPLOYEE.EMP_NO NOT IN ('" + emplockedstring + "')";

                        // Lists every locked employee with a 1-based index. lockflag is true
                        // whenever dtEmp has at least one row.
                        for (int i = 0; i < dtEmp.Rows.Count; i++)
                        {
                            sbCpy.Append("@" + (i + 1).ToString() + " : Employee [" + dtEmp.Rows[i]["EMP_CODE"].ToString().Trim() + "] : Skipped (LOCKED)" + "\r\n");
                            lockflag = true;
                        }

                        if (lockflag)
                        {
                            msg += "\r\n\r\nClear successful.But some of Employee(s) is locked." + "\r\n" +
                                 "-------------------------------------------------" + "\r\n" + sbCpy.ToString();
                        }
                    }


                    if (skipedCpy != string.Empty)
                    {
                        // Removes the trailing "','": "A','B','" becomes "A','B", which yields NOT
                        // IN('A','B').
                        skipedCpy = skipedCpy.Substring(0, skipedCpy.Length - 3);
                        compXQry += " AND EMPLOYEE.COMPANY_CODE NOT IN('" + skipedCpy + "')";
                    }
                    // multicountry locked employee---------------------

                    payrollRunAdapter.ExecuteClearPeriodCyle(PERIOD, sCYCLE, ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country, sBATCHGROUP, sXQuery + sUQuery + sDQuery + sFYQuery + compXQry, payrollRunAdapter.DB.dbTrans);

                    // Once the commit succeeds, a later failure cannot undo the clear: the catch's
                    // rollback throws on a committed transaction, and its empty handler swallows
                    // that exception.
                    payrollRunAdapter.DB.dbTrans.Commit();
                    payrollRunAdapter.CloseDB();


                    //Leave auto encash deletion - start

                    DataTable dtLieu = new DataTable();
                    payrollRunAdapter.OpenDB();
                    // Returns the leave-encashment rows (EMP_NO, EMPLIEU_ID, EMP_NAME) for the
                    // period, cycle and base filter.
                    dtLieu = payrollRunAdapter.GetAnnuEncash(PERIOD, sCYCLE, sXQuery + sUQuery + sDQuery + sFYQuery, false);
                    payrollRunAdapter.CloseDB();

                    if (dtLieu != null && dtLieu.Rows.Count > 0)
                    {
                        int j = 0;
                        foreach (DataRow strEmp in dtLieu.Rows)
                        {
                            j++;
                            string EmpNo = strEmp["EMP_NO"].ToString().Trim();
                            // A blank EMPLIEU_ID becomes 0 instead of failing conversion.
                            int Lieu_id = strEmp["EMPLIEU_ID"].ToString() == string.Empty ? 0 : Convert.ToInt32(strEmp["EMPLIEU_ID"]);
                            // Deletion and recalculation run only when both the times solution and
                            // the leave module are on; otherwise the rows are looped over with no
                            // effect.
                            if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                            {
                                payrollRunAdapter.OpenDB();
                                if (payrollRunAdapter.DeleteAnnualEncash(EmpNo, PERIOD, sCYCLE, Lieu_id, false))
                                {
                                    sLockDescription = sLockDescription + "Emp No: " + EmpNo + " - Name: " + strEmp["EMP_NAME"].ToString().Trim() + "- Leave entitlement calculation Success" + "\r\n";
                                }
                                payrollRunAdapter.CloseDB();

                                // Calls Compute through reflection with the company, employee and
                                // year. Only an explicit false adds a failure line; a null result
                                // is ignored.
                                object obj = Lorrerex.WebUtil.ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Reflection.Calculate", "Compute", new object[] { Lorrerex.WebUtil.LoginSession.Company, EmpNo, Lorrerex.WebUtil.LoginSession.Year });
                                if (obj != null && !(bool)obj)
                                {
                                    sLockDescription = sLockDescription + "Emp No: " + EmpNo + " - Name: " + strEmp["EMP_NAME"].ToString().Trim() + "- Leave entitlement calculation fail" + "\r\n";
                                }
                            }
                        }
                        // The encashment summary is appended only when at least one success or
                        // failure line was collected.
                        if (sLockDescription != string.Empty)
                        {
                            msg += "\r\n\r\nThere is Leave Encashment Adjustment record found in Leave Adjustment, system recalculated." + "\r\n\r\n" + sLockDescription + "\r\n               ***            \r\n\r\n"; ;
                        }
                    }

                    //Leave auto encash deletion - end
                }
                catch
                {
                    // The rollback sits in an empty try/catch so that a failed rollback does not
                    // replace the original exception, which is rethrown to the outer catch.
                    try { payrollRunAdapter.DB.dbTrans.Rollback(); } catch { }
                    payrollmain.CONNECTIONS.Close();
                    throw;
                }

                // -------------------------------------------------

                this.Session["PERFORMANCE"] = null;
                payrollmain.CONNECTIONS.Close();
                payrollmain = null;

                // msg always starts with "Cleared successfully!" and may then carry the
                // locked-company, locked-employee and encashment notices.
                MsgBoxPayroll(this.Page, MessageIcon.Success, msg, false);

            }
            catch (Exception ex)
            {
                // Unlike the other error paths on this page, this catch reports through
                // MsgBox.ErrPrompt rather than MsgBoxPayroll.
                MsgBox.ErrPrompt(this.Page, ex.Message);
            }
        }
    }
}
