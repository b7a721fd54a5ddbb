/*
 * Runs one normal payroll pass for PERIOD and CYCLE over the employees held in session, sending
 * progress text through the ProgressTaskEventArgs callback and leaving a text report in session
 * state. When DO_SPEED_UP_CPF is set, it first vets the CPF rate table and copies company payroll
 * settings into a PAYROLL_MAIN engine. It then writes audit rows and runs the data and approval
 * validations, and it returns early with the error report if any of them fail. Otherwise each
 * employee is checked for locks and approval and handed to PAYROLL_MAIN.Process. Leave
 * recalculation, bank-tally warnings, timing statistics and a CPF reference check follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using System.Data.SqlClient;
using System.Net.Mail;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.WebUtil;
using EO.Web;
using System.Data;
using System.Configuration;
using System.Data.OleDb;
using Lorrerex.PayrollCore.DataAccess;
using System.Diagnostics;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class process : EPayrollBasePage
	{
		/// <summary>
		/// Expects Session["EPayrollToken"] to hold an EPayrollToken and PERIOD to be a six-digit
		/// yyyyMM string, because PERIOD is cut with Substring, converted with Convert.ToInt32 and
		/// parsed with a yyyyMMdd pattern. Exceptions raised before the try block reach the caller.
		/// These include the CPF table checks and a bad setting conversion. Exceptions raised
		/// inside the try block are logged to the message log and not rethrown.
		/// </summary>
		private void ExecuteEngine(ProgressTaskEventArgs e)
		{
		// A single DataRow variable is reused for approval status rows, employee status rows and
		// the performance rows built at the end.
		DataRow row;
	Lorrerex.PayrollCore.Lib.Library objLib = new Lorrerex.PayrollCore.Lib.Library();
            // The company code from the session token acts as the lock owner. Only the value ALL,
            // trimmed and in any case, triggers the company-wide lock lookup in the employee loop.
            // The previous-period lock and auto-lock calls use the value exactly as it is.
            string sLockOwner = ((EPayrollToken)Session["EPayrollToken"]).SCompanyCode;

            string country = ((EPayrollToken)Session["EPayrollToken"]).Country;
            bool _locked = false;
            PayrollRunAdapter eadapter = new PayrollRunAdapter();
            string AmountNotTally = string.Empty;
            // eadapter's connection stays open through the validation and the employee loop and is
            // closed at several exits. Later steps open it again with OpenDB only around the work
            // that needs it.
            eadapter.OpenDB();
            iMessageLogID = eadapter.GetLastMessageLogID(false, "PROCESS", PERIOD, CYCLE);
            Session["MESSAGELOGIDNORMAL"] = iMessageLogID;
            // Start of the whole run. The span from here to the start of employee processing is
            // reported as the data validation time.
            DateTime dtTotalStartTime = DateTime.Now;

            if (DO_SPEED_UP_CPF)
            {
                // The CPF table mode depends on the period, compared as a yyyyMM integer: periods
                // before 201009 load with mode "1", and later ones with mode "2".
                Lorrerex.PayrollCore.DataAccess._CPFNEW objCPF;
                if (Convert.ToInt32(PERIOD) < Convert.ToInt32("201009"))
                    objCPF = new Lorrerex.PayrollCore.DataAccess._CPFNEW(eadapter.CONNECTIONS, eadapter.TRANSACTIONS, "1");
                else
                    objCPF = new Lorrerex.PayrollCore.DataAccess._CPFNEW(eadapter.CONNECTIONS, eadapter.TRANSACTIONS, "2");

                // CPFYear starts as the four-digit year of the period and is then remapped by
                // range. Traced examples: 201405 gives 2015, 201210 gives 2014, 201110 and 201205
                // give 2013, 201105 gives 2012, 201601 gives 2017, and 201001 stays 2010. The 2014
                // range uses a separate if, but no later branch overlaps it, so those periods keep
                // 2015.
                int CPFYear = Convert.ToInt32(PERIOD.Substring(0, 4));
                if (Convert.ToInt32(PERIOD) >= Convert.ToInt32("201401") && Convert.ToInt32(PERIOD) <= Convert.ToInt32("201412"))
                {
                    CPFYear = 2015;
                }
                if (Convert.ToInt32(PERIOD) >= Convert.ToInt32("201209") && Convert.ToInt32(PERIOD) <= Convert.ToInt32("201312"))
                {
                    CPFYear = 2014;
                }
                else if (Convert.ToInt32(PERIOD) >= Convert.ToInt32("201109") && Convert.ToInt32(PERIOD) <= Convert.ToInt32("201112"))
                {
                    CPFYear = 2013;
                }
                else if (Convert.ToInt32(PERIOD) >= Convert.ToInt32("201201") && Convert.ToInt32(PERIOD) <= Convert.ToInt32("201208"))
                {
                    CPFYear = 2013;
                }
                else if (Convert.ToInt32(PERIOD) >= Convert.ToInt32("201501"))
                {
                    CPFYear = Convert.ToInt16(PERIOD.Substring(0, 4)) + 1;
                }
                else if (Convert.ToInt32(PERIOD) >= Convert.ToInt32("201103") && Convert.ToInt32(PERIOD) <= Convert.ToInt32("201108"))
                {
                    CPFYear = CPFYear + 1;
                }

                // Only remapped years above 2014 are vetted. For 201001 (CPFYear 2010) both table
                // checks are skipped.
                if (CPFYear > 2014)
                {
                    // First check: load the "S" rows for the keys "5" and 60, and abort the run if
                    // any loaded row has SALARY_TO4 above 750.00. Rewind and MoveNext walk the
                    // loaded rows, counted by RowCount.
                    if (objCPF.LoadByKey(CPFYear.ToString(), "S", "5", 60))
                    {
                        objCPF.Rewind();
                        for (int i = 0; i < objCPF.RowCount; i++)
                        {
                            if (objCPF.SALARY_TO4 > 750.00)
                            {
                                throw new Exception("ERROR 4263. Please contacts Northwind Systems to update the latest 2014 CPF table.!");
                            }
                            objCPF.MoveNext();
                        }
                    }
                    // ClearDataSet empties the first load, so the second LoadByKey works only on
                    // the year's "S" rows.
                    objCPF.ClearDataSet();
                    if (objCPF.LoadByKey(CPFYear.ToString(), "S"))
                    {

                        objCPF.Rewind();
                        for (int i = 0; i < objCPF.RowCount; i++)
                        {
                            // From CPFYear 2026 on, the run aborts on any category "S" row whose
                            // age band lies within 0 to 55 and whose S5_MAXWAGE_EE is below 1600
                            // or S5_MAXWAGE_ER is below 1360. One such row is enough. Years before
                            // 2026 skip this test entirely.
                            if (CPFYear >= 2026 && (objCPF.AGE_FROM >= 0 && objCPF.AGE_TO <= 55) && objCPF.CPF_CAT.Trim() == "S" && (objCPF.S5_MAXWAGE_EE < 1600 || objCPF.S5_MAXWAGE_ER < 1360))
                            {
                                throw new Exception("The CPF rates for " + CPFYear.ToString() + " are outdated. Please contact Support to update the CPF table"); 
                            }
                             
                            objCPF.MoveNext();
                        }
                    }
                }
            }
            // Counts employees whose Process call returned false. The closing summary and progress
            // message use this count.
            int row_error_count = 0;
            // When the session has no dtEmployee, tblEmployee keeps whatever it already held. The
            // validation calls and the employee loop below read it directly.
            if (Session["dtEmployee"] != null)
                tblEmployee = (DataTable)Session["dtEmployee"];

            //create table to store the performance result

            _PERFORMANCE = new DataTable("PERFORMANCE1");
            // _PERFORMANCE holds title and value text pairs and ends up in Session["PERFORMANCE"].
            // Both columns are strings, so every duration is formatted before it is stored.
            _PERFORMANCE.Columns.Add("PERFTITLE", System.Type.GetType("System.String"));
            _PERFORMANCE.Columns.Add("PERFVALUE", System.Type.GetType("System.String"));
            // dtEmpStatus has a single STATUS column. The loop adds rows to it for locked
            // employees and for employees whose Process call failed.
            dtEmpStatus = new DataTable();
            dtEmpStatus.Columns.Add("STATUS", Type.GetType("System.String"));

            // RESULTLIST maps each employee number to the engine's EMPLOYEERESULTS text and is
            // recreated for each run. Dictionary.Add throws on a repeated key, so a duplicate
            // EMP_NO in tblEmployee sends the run into the catch block.
            RESULTLIST = new Dictionary<string, string>();

            // The engine is built from the period, the cycle and the database and user fields. Its
            // CONNECTIONS and TRANSACTIONS are also used below for the audit rows and the message
            // log. They are closed at the early validation return and again after the try/catch.
            Lorrerex.PayrollCore.Core.PAYROLL_MAIN _pMain = new Lorrerex.PayrollCore.Core.PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            #region "cpf"
            if (DO_SPEED_UP_CPF)
            {
                // Both settings tables are read once for the company profile code in session, and
                // their values are copied into _pMain properties before any employee is processed.
                string _CompanyProfileCP = EPayrollSession.sCompanyProfileCode;

                _pMain.DO_SPEED_UP_CPF = true;
                // Set to true only when the session flag is exactly "1".
                _pMain.TORMENEX_ENABLED = EPayrollSession.Payroll_Custom_TORMENEX == "1" ? true : false;

                //Pre-load OT Rate Basis Info
                _PPARA_OT _objPayParaOT = new _PPARA_OT(eadapter.CONNECTIONS, eadapter.TRANSACTIONS);
                // When no OT rate rows load for the profile, COMPANYOTTABLE is left unassigned
                // rather than cleared.
                if (_objPayParaOT.LoadAll(_CompanyProfileCP))
                {
                    _pMain.COMPANYOTTABLE = _objPayParaOT.GetDataSet.Tables[0];
                }
                _objPayParaOT.Dispose();

                //Pre-load Payroll Global Setting Info
                _PAYPARA1 _objPayPara = new _PAYPARA1(eadapter.CONNECTIONS, eadapter.TRANSACTIONS);
                // Settings are copied only when the profile code is non-empty and LoadByKey
                // succeeds. Otherwise the else branch sets the listed properties to blank strings,
                // zero or false.
                if (_CompanyProfileCP != null && _CompanyProfileCP != "" && _objPayPara.LoadByKey(_CompanyProfileCP))
                {
                    _pMain.HIRE_TERMINATE_PRORATE = _objPayPara.HIRE_TERMINATE_PRORATE.Trim();
                    _pMain.HIRE_TRMT_FLATDAY = _objPayPara.HIRE_TRMT_FLATDAY;
                    _pMain.IS_HIRE_TRMT_PRORATE = _objPayPara.IS_HIRE_TRMT_PRORATE.Trim();
                    _pMain.MVC = _objPayPara.MVC.Trim();
                    _pMain.SUBJECT_NPL = _objPayPara.SUBJECT_NPL.Trim();
                    _pMain.AUDIT = _objPayPara.AUDIT;
                    _pMain.CODE1 = _objPayPara.CODE1.Trim();
                    // CODE10 is guarded against null. Most other string settings are trimmed
                    // without a guard, so a null in any of them throws here, before the try block.
                    _pMain.CODE10 = (!String.IsNullOrEmpty(_objPayPara.CODE10) ? _objPayPara.CODE10.Trim() : "");
                    _pMain.OT_CEILING_BASIC = _objPayPara.OT_CEILING_BASIC.Trim();
                    _pMain.OT_CEILING_MAX = _objPayPara.OT_CEILING_MAX;
                    _pMain.OT_CEILING_MIN = _objPayPara.OT_CEILING_MIN;
                    _pMain.CODE6 = _objPayPara.CODE6.Trim();
                    _pMain.CODE7 = _objPayPara.CODE7.Trim();
                    _pMain.PREMIUM = _objPayPara.PREMIUM.ToString();
                    _pMain.CP38_CODE = _objPayPara.CP38_CODE.Trim();
                    _pMain.PRORATE_ALLW_FMLR = _objPayPara.PRORATE_ALLW_FMLR.Trim();
                    _pMain.CODE15 = _objPayPara.CODE15.Trim();
                    _pMain.CODE12 = _objPayPara.CODE12.Trim();
                    _pMain.DEDUCT_MID_CPF = _objPayPara.DEDUCT_MID_CPF.Trim();
                    _pMain.ISINCPREFIXS = _objPayPara.ISINCPREFIXS.Trim();
                    _pMain.CODE4 = _objPayPara.CODE4.Trim();
                    _pMain.CODE2 = _objPayPara.CODE2.Trim();
                    _pMain.OEA_IRA = _objPayPara.OEA_IRA.Trim();
                    _pMain.MSOMAX = _objPayPara.MSOMAX;
                    _pMain.MSOADDMAX = _objPayPara.MSOADDMAX;
                    _pMain.ADD_FUND = _objPayPara.ADDFUND.Trim();
                    _pMain.IS_FIX_GRP = _objPayPara.IS_FIX_GRP.Trim();
                    _pMain.IS_FIX_NPL = _objPayPara.IS_FIX_NPL.Trim();
                    _pMain.SHF_AVG_MTH = _objPayPara.SHF_AVG_MTH;
                    _pMain.IS_PREMIUM_GRP = _objPayPara.IS_PREMIUM_GRP.Trim();
                    _pMain.RESTDAY_OT = _objPayPara.RESTDAY_OT.Trim();
                    _pMain.RESTDAY_FUND = _objPayPara.RESTDAY_FUND.Trim();
                    _pMain.RESTDAY_NPL = _objPayPara.RESTDAY_NPL.Trim();
                    _pMain.OT_HRS_CEILING = _objPayPara.OT_HRS_CEILING;

                    Core.BaseAdapter _objBaseAdapter = new Core.BaseAdapter();
                    // Two extra switches come from the ePayroll setup parameters. Each is on only
                    // when the stored value is "1".
                    _pMain.IS_CUSTOM_COMPANY_OT_CAPPING = (_objBaseAdapter.LoadSetupParam("company_ot_capping", "ePayroll") == "1");
                    _pMain.IS_USE_EMPLOYEE_WORKINGHOURS = (_objBaseAdapter.LoadSetupParam("is_use_employee_workinghours", "ePayroll") == "1");

                    _pMain.LINK_LEAVE = _objPayPara.LINK_LEAVE;
                    _pMain.LINK_CLAIM = _objPayPara.LINK_CLAIM;
                    _pMain.CODE5 = _objPayPara.CODE5.Trim();
                    _pMain.IS_MALAYSIA_PAYROLL = _objPayPara.IS_MALAYSIA_PAYROLL.Trim();
                    // Script runs are enabled only when ENABLE_SC_INJECT is "T". This flag decides
                    // whether the employee loop may make a second Process pass.
                    _pMain.SCRIPT_RUN = _objPayPara.ENABLE_SC_INJECT.Trim() == "T";
                    _pMain.ANNUALCODE = _objPayPara.ANNUALCODE.Trim();
                    _pMain.NVCROUND = _objPayPara.NVCROUND;
                    _pMain.LOCAL_CURR_CODE = _objPayPara.LOCAL_CURR_CODE.Trim();
                    _pMain.DAYS_PER_USER = (_objPayPara.CODE16.Trim() == string.Empty ? 0 : Convert.ToDouble(_objPayPara.CODE16));
                    _pMain.Auto_BAOT = _objPayPara.AUTO_BAOT;
                    _pMain.MIDMONTH_SDF = _objPayPara.CODE19.Trim();
                    _pMain.IS_XMONTH = Convert.ToBoolean(_objPayPara.IS_XMONTH);

                    _pMain.PRORATE_ALLW_FMLRX = _objPayPara.PRORATE_ALLW_FMLRX.Trim();
                    _pMain.ENABLE_CFUND = _objPayPara.ENABLE_CFUND != null ? _objPayPara.ENABLE_CFUND.Trim() : string.Empty;

                    // These three settings are copied only for one customised company value. For
                    // any other company they keep whatever _pMain already held.
                    if (EPayrollSession.Customize_Company == "CHEERS")
                    {
                        _pMain.PUBLIC_HOLIDAY = _objPayPara.PUBLIC_HOLIDAY;
                        _pMain.DIS_CAPP = _objPayPara.DIS_CAPP;
                        _pMain.DIS_REIMBUST = _objPayPara.DIS_REIMBUST;
                    }
                }
                else
                {
                    _pMain.HIRE_TERMINATE_PRORATE = "";
                    _pMain.HIRE_TRMT_FLATDAY = 0;
                    _pMain.IS_HIRE_TRMT_PRORATE = "";
                    _pMain.MVC = "";
                    _pMain.SUBJECT_NPL = "";
                    _pMain.AUDIT = "";
                    _pMain.CODE1 = "";
                    _pMain.OT_CEILING_BASIC = "";
                    _pMain.OT_CEILING_MAX = 0;
                    _pMain.OT_CEILING_MIN = 0;
                    _pMain.CODE6 = "";
                    _pMain.PREMIUM = "";
                    _pMain.CP38_CODE = "";
                    _pMain.PRORATE_ALLW_FMLR = "";
                    _pMain.CODE15 = "";
                    _pMain.CODE12 = "";
                    _pMain.DEDUCT_MID_CPF = "";
                    _pMain.ISINCPREFIXS = "";
                    _pMain.CODE4 = "";
                    _pMain.CODE2 = "";
                    _pMain.CODE10 = "";
                    _pMain.OEA_IRA = "";
                    _pMain.MSOMAX = 0;
                    _pMain.MSOADDMAX = 0;
                    _pMain.ADD_FUND = "";
                    _pMain.IS_FIX_GRP = "";
                    _pMain.SHF_AVG_MTH = 0;
                    _pMain.IS_PREMIUM_GRP = "";
                    _pMain.RESTDAY_OT = "";
                    _pMain.RESTDAY_FUND = "";
                    _pMain.RESTDAY_NPL = "";
                    _pMain.OT_HRS_CEILING = 0;
                    _pMain.LINK_LEAVE = "";
                    _pMain.LINK_CLAIM = "";
                    _pMain.CODE5 = "";
                    _pMain.IS_MALAYSIA_PAYROLL = "";
                    _pMain.SCRIPT_RUN = false;
                    _pMain.ANNUALCODE = "";
                    _pMain.NVCROUND = 0;
                    _pMain.LOCAL_CURR_CODE = "";
                    _pMain.ENABLE_CFUND = string.Empty;
                    _pMain.IS_XMONTH = false;
                    _pMain.PRORATE_ALLW_FMLRX = "";
                    _pMain.PUBLIC_HOLIDAY = 0;
                    _pMain.DIS_CAPP = 0;
                    _pMain.DIS_REIMBUST = 0;
                }
                // Disposed after both branches, so the settings object is released whether or not
                // the load succeeded.
                _objPayPara.Dispose();
            }
            #endregion

            try
            {
                int row_count = 0;
                // The session flags for encryption and the time solution are passed through as
                // they are. COUNTRY is first set from _sCountry and then overwritten with the
                // token's country, so the engine sees the token value.
                _pMain.ISENCRYPT = EPayrollSession.IsEncrypt;
                _pMain.IsTimesSolution = EPayrollSession.IsTimesSolution ? "1" : "0";
                _pMain.COUNTRY = _sCountry;
                _pMain.CTYPE = "";
                _pMain.RECALC = false;
                _pMain.TRIAL_RUN = false;
                _pMain.BATCH_GROUP = BATCH_GROUP;
                _pMain.COUNTRY = country;
                _pMain.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;

                // HIS 1 Multicurrency Project 1 17/10/2016 Start
                _pMain.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
                // Together with sMultiCurrency, this is handed to the engine. In "MULTI" mode the
                // session value also turns on the currency and exchange-rate validations below.
                _pMain.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
                // HIS 1 Multicurrency Project 1 17/10/2016 End

                if (rblist1.SelectedIndex == 2)
                {
                    // The radio list picks the run type. Index 2 maps to "3", index 1 to "2", and
                    // anything else to "0", including -1 when nothing is selected. Only "0" also
                    // sets KEEP_USER_NPL. The same mapping is repeated after the audit block, and
                    // that second pass leaves KEEP_USER_NPL as it is.
                    _pMain.PROCESSTYPE = "3";
                }
                else if (rblist1.SelectedIndex == 1)
                {
                    _pMain.PROCESSTYPE = "2";
                }
                else
                {
                    _pMain.PROCESSTYPE = "0";
                    _pMain.KEEP_USER_NPL = true;
                }

                _pMain.OTHER_USERID = EPayrollSession.sUserId; //17/05/2017 HISLC005 Mobile PO Project
                #region "WriteAuditLog"
                // Audit rows go through the engine's connection and transaction. One _AUDIT object
                // is reused: each AddNew starts a row that Save writes. That gives two rows per
                // run, plus a third when both query filters are set.
                Lorrerex.PayrollCore.DataAccess._AUDIT _objAudit = new _AUDIT(_pMain.CONNECTIONS, _pMain.TRANSACTIONS);
                _objAudit.AddNew();
                _objAudit.TABLENAME = "P_HTRX";
                // FIELDNAME carries the cycle. OP_DESC reads MID MONTH only when the trimmed cycle
                // is "M", and any other cycle is logged as end month.
                _objAudit.FIELDNAME = "PROCESS NORMAL RUN (" + CYCLE + ")";
                _objAudit.OLD_VALUE = _objAudit.OLD_VALUE;
                _objAudit.NEW_VALUE = _objAudit.NEW_VALUE;
                _objAudit.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                _objAudit.TRANSTAMP = System.DateTime.Now;
                _objAudit.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                _objAudit.OP = "PROCESS";
                if (CYCLE.Trim() == "M")
                    _objAudit.OP_DESC = "PROCESS MID MONTH";
                else
                    _objAudit.OP_DESC = "PROCESS END MONTH";

                _objAudit.OTHER_DESC = "PROCESS NORMAL RUN";
                _objAudit.PERIOD = PERIOD;
                _objAudit.CYCLE = CYCLE;
                _objAudit.Save();
                _objAudit.AddNew();
                _objAudit.TABLENAME = "P_HTRX";
                // Records the chosen option: PROCESSTYPE "3" is logged as option 3, "2" as option
                // 2, and "0" as option 1.
                _objAudit.FIELDNAME = _pMain.PROCESSTYPE == "3" ? "OPTION 3 SELECTED!" : _pMain.PROCESSTYPE == "2" ? "OPTION 2 SELECTED!" : "OPTION 1 SELECTED!";
                _objAudit.OLD_VALUE = _objAudit.OLD_VALUE;
                _objAudit.NEW_VALUE = _objAudit.NEW_VALUE;
                _objAudit.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                _objAudit.TRANSTAMP = System.DateTime.Now;
                _objAudit.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                _objAudit.OP = "PROCESS";
                if (CYCLE.Trim() == "M")
                    _objAudit.OP_DESC = "PARAMETER SETTINGS M";
                else
                    _objAudit.OP_DESC = "PARAMETER SETTINGS E";

                // The text gains AD-HOC QUERY USED whenever EPayrollSession.XQuery differs from
                // string.Empty.
                _objAudit.OTHER_DESC = "PARAMETER SETTINGS NORMAL RUN " + (EPayrollSession.XQuery != string.Empty ? "AD-HOC QUERY USED" : "");
                _objAudit.PERIOD = PERIOD;
                _objAudit.CYCLE = CYCLE;
                _objAudit.Save();

                // A third row is written only when both the page's XQUERY and UQUERY are
                // non-empty. It stores their combined text in OTHER_DESC, while OLD_VALUE and
                // NEW_VALUE only name which of the two held non-blank text.
                if(!String.IsNullOrEmpty(XQUERY) && !String.IsNullOrEmpty(UQUERY))
                {
                    _objAudit.AddNew();
                    _objAudit.TABLENAME = "P_HTRX";
                    _objAudit.FIELDNAME = "QUERY FILTERED.";
                    _objAudit.OLD_VALUE = !string.IsNullOrEmpty(UQUERY) && UQUERY.Trim() != "" ? "UQUERY" : "";
                    _objAudit.NEW_VALUE = !string.IsNullOrEmpty(XQUERY) && XQUERY.Trim() != "" ? "XQUERY" : "";
                    _objAudit.USERID = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).SUserId;
                    _objAudit.TRANSTAMP = System.DateTime.Now;
                    _objAudit.EMP_NO = ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Empno;
                    _objAudit.OP = "PROCESS";
                    if (CYCLE.Trim() == "M")
                        _objAudit.OP_DESC = "PARAMETER SETTINGS M";
                    else
                        _objAudit.OP_DESC = "PARAMETER SETTINGS E";

                    _objAudit.OTHER_DESC = XQUERY + UQUERY;
                    _objAudit.PERIOD = PERIOD;
                    _objAudit.CYCLE = CYCLE;
                    _objAudit.Save();
                }

                _objAudit = null;
                #endregion
                // The run flags are assigned again before processing, with the same values as
                // above, and the customised-company settings from session are added.
                _pMain.CTYPE = "";
                _pMain.RECALC = false;
                _pMain.TRIAL_RUN = false;
                _pMain.BATCH_GROUP = BATCH_GROUP;
                _pMain.COUNTRY = country;
                _pMain.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
                _pMain.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
                _pMain.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
                _pMain.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;

                if (rblist1.SelectedIndex == 2)
                {
                    _pMain.PROCESSTYPE = "3";
                }
                else if (rblist1.SelectedIndex == 1)
                {
                    _pMain.PROCESSTYPE = "2";
                }
                else
                {
                    _pMain.PROCESSTYPE = "0";
                }

                // Timing spans are copied from the engine here and copied again after the loop.
                // The performance report is built from the later values.
                TOTALEXECUTIONTIME = _pMain.TOTALEXECUTIONTIME;
                TOTALINITIALIZATION = _pMain.TOTALINITIALIZATION;
                TOTALBASIC = _pMain.TOTALBASIC;
                CALCNPLOTGRP = _pMain.CALCNPLOTGRP;
                B4PAYTRX = _pMain.B4PAYTRX;
                TOTALCPF = _pMain.TOTALCPF;
                TOTALGRP = _pMain.TOTALGRP;
                TOTALALLOW = _pMain.TOTALALLOW;
                TOTALLEAVE = _pMain.TOTALLEAVE;
                TEST = _pMain.TEST;
                TOTALRESTDAY = _pMain.TOTALRESTDAY;
                TOTALSHIFT = _pMain.TOTALSHIFT;
                // eo is the 1-based employee position. Until the loop starts it stays 1, so every
                // approval pre-check message below uses the same progress value.
                int eo = 1;

                _pMain.LoginCompany = LoginSession.Company;
                _pMain.DeptMapField = LoginSession.DeptMapField;

                _pMain.RELOADBASIC = true;
                _pMain.IsSkipTransactionInProcess = IsSkipTransactionInProcess;
     
                #region "Data Validation Check"
                // sbValidate accumulates the text report. When validation fails it becomes the
                // final report. When validation passes it is replaced by a fresh builder for the
                // processing log.
                StringBuilder sbValidate = new StringBuilder();
                DataTable dtVError = new DataTable();
                DataSet dsValidate = new DataSet();
                Boolean isError = false;
                e.UpdateProgress(0, "Data validation in progress..\r\n----------------------------------------");
                sbValidate.Append("Payroll Engine Data Validation Check/ Error log.\r\n===============================\r\n\r\n");

                // Begin Company Select Type Checking
                if (!ValidateCompanySelect())
                {
                    // Checked before the CPF table lookup. This throw, like every other throw
                    // inside the try block, lands in the catch, which writes it to the message log
                    // instead of to the report.
                    throw new System.Exception("Please Select Company Before Process Payroll.");
                }
                // End Company Select Checking

                // Begin CPF TABLE Checking
                if (!eadapter.IsValidCPFTable(PERIOD.Substring(0, 4)))
                {
                    // The adapter is closed before throwing, and the catch opens and closes it
                    // again around its log write. The year checked is the first four digits of
                    // PERIOD.
                    eadapter.CloseDB();
                    throw new System.Exception(PERIOD.Substring(0, 4) + " CPF TABLE not found, Please contact support for assistance.");
                }
                // End CPF TABLE Checking


                if (!eadapter.ValidateEmployeeBeforeProcess(tblEmployee, ref dsValidate, PERIOD, EPayrollSession.Country, EPayrollSession.sMultiCurrency, false, CYCLE))
                {
                    // A false return from ValidateEmployeeBeforeProcess is a hard failure,
                    // reported through ErrMsg. Rows returned in dsValidate's named tables are
                    // collected into the report instead.
                    eadapter.CloseDB();
                    throw new System.Exception(eadapter.ErrMsg);
                }
                // Each block below writes a header, then one numbered line per offending row to
                // both the report and the progress stream, and sets isError. Progress for row i is
                // (i+1)*Maximum/count, so with Maximum 100 and 4 rows it steps 25, 50, 75, 100.
                if (dsValidate.Tables.Count > 0)
                {
                    //calendar
                    dtVError = dsValidate.Tables["dt_calendar"];
                    // dt_calendar, dt_fund and dt_bank are dereferenced without a null check, so
                    // they must be present whenever the dataset has any tables. dt_EmpServ and
                    // EmpAlw are guarded.
                    if (dtVError.Rows.Count > 0)
                    {
                        sbValidate.Append("Employee working calendar missing.\r\n--------------------------------------------\r\n");
                        e.UpdateProgress(0, "Employee working calendar missing.\r\n--------------------------------------------\r\n");

                        for (int i = 0; i < dtVError.Rows.Count; i++)
                        {
                            sbValidate.Append("@" + (i + 1).ToString() + " : Employee Code [" + dtVError.Rows[i]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.\r\n\r\n");
                            int iProcessStatus = Convert.ToInt32((i + 1) * pbProcessStatus.Maximum / dtVError.Rows.Count);
                            e.UpdateProgress(iProcessStatus, "@" + (i + 1).ToString() + " : Employee Code [" + dtVError.Rows[i]["EMP_NO"].ToString().Trim() + "] : Calendar is not defined.\r\n");
                            isError = true;

                        }
                    }
                    dtVError = new DataTable();

                    // Cpf/Levy
                    dtVError = dsValidate.Tables["dt_fund"];
                    if (dtVError.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");
                        sbValidate.Append("\r\n\r\nEmployee Cpf/Levy is blank.\r\n--------------------------------------------\r\n");
                        for (int i = 0; i < dtVError.Rows.Count; i++)
                        {
                            sbValidate.Append("@" + (i + 1).ToString() + " : Employee Code [" + dtVError.Rows[i]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n\r\n");
                            int iProcessStatus = Convert.ToInt32((i + 1) * pbProcessStatus.Maximum / dtVError.Rows.Count);
                            e.UpdateProgress(iProcessStatus, "@" + (i + 1).ToString() + " : Employee Code [" + dtVError.Rows[i]["EMP_NO"].ToString().Trim() + "] : Cpf/Levy is blank.\r\n");
                            isError = true;

                        }
                    }
                    dtVError = new DataTable();

                    // Bank Percent
                    dtVError = dsValidate.Tables["dt_bank"];
                    if (dtVError.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");
                        sbValidate.Append("\r\n\r\nEmployee bank percent is not 100%.\r\n--------------------------------------------\r\n");
                        for (int i = 0; i < dtVError.Rows.Count; i++)
                        {
                            sbValidate.Append("@" + (i + 1).ToString() + " : Employee Code [" + dtVError.Rows[i]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n\r\n");
                            int iProcessStatus = Convert.ToInt32((i + 1) * pbProcessStatus.Maximum / dtVError.Rows.Count);
                            e.UpdateProgress(iProcessStatus, "@" + (i + 1).ToString() + " : Employee Code [" + dtVError.Rows[i]["EMP_NO"].ToString().Trim() + "] : Bank percent is not 100%.\r\n");
                            isError = true;
                        }
                    }
                    dtVError = new DataTable();

                    // HIS 1 Multicurrency Project 1 13/10/2016 Start
                    if (EPayrollSession.sMultiCurrency == "MULTI")
                    {
                        // Currency codes and exchange rates are checked only in MULTI currency
                        // mode. dt_Currency is read unguarded in that mode.
                        dtVError = dsValidate.Tables["dt_Currency"];
                        if (dtVError.Rows.Count > 0)
                        {
                            e.UpdateProgress(0, "\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                            sbValidate.Append("\r\n\r\nEmployee currency code not found. Please go to employment tab and save again.\r\n--------------------------------------------------------------\r\n");
                            for (int i = 0; i < dtVError.Rows.Count; i++)
                            {
                                sbValidate.Append("@" + (i + 1).ToString() + " : Employee Code [" + dtVError.Rows[i]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n\r\n");
                                int iProcessStatus = Convert.ToInt32((i + 1) * pbProcessStatus.Maximum / dtVError.Rows.Count);
                                e.UpdateProgress(iProcessStatus, "@" + (i + 1).ToString() + " : Employee Code [" + dtVError.Rows[i]["EMP_NO"].ToString().Trim() + "] : Currency Code not found.\r\n");
                                isError = true;
                            }
                        }
                        dtVError = new DataTable();

                        dtVError = dsValidate.Tables["dt_ExRate"];
                        // A missing or empty dt_ExRate table is itself the error here. No
                        // per-employee lines follow it.
                        if ((dtVError == null) || (dtVError.Rows.Count == 0))
                        {
                            e.UpdateProgress(0, "\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");
                            sbValidate.Append("\r\n\r\nExchange Rate not set for payroll period.\r\n--------------------------------------------\r\n");
                            isError = true;                    
                        }                       
                    }
                    // HIS 1 Multicurrency Project 1 13/10/2016 End

                    dtVError = new DataTable();
                    dtVError = dsValidate.Tables["dt_EmpServ"];
                    if ((dtVError != null) && (dtVError.Rows.Count > 0))
                    {
                        e.UpdateProgress(0, "\r\n\r\nEmployee department code is blank in Empserv table.\r\n--------------------------------------------\r\n");
                        sbValidate.Append("\r\n\r\nEmployee department code is blank in Empserv table.\r\n--------------------------------------------\r\n");

                        for (int i = 0; i < dtVError.Rows.Count; i++)
                        {
                            sbValidate.Append("@" + (i + 1).ToString() + " : Employee Code [" + dtVError.Rows[i]["EMP_NO"].ToString().Trim() + "] : department code is blank.\r\n\r\n");
                            int iProcessStatus = Convert.ToInt32((i + 1) * pbProcessStatus.Maximum / dtVError.Rows.Count);
                            e.UpdateProgress(iProcessStatus, "@" + (i + 1).ToString() + " : Employee Code [" + dtVError.Rows[i]["EMP_NO"].ToString().Trim() + "] : department code is blank.\r\n");
                            isError = true;
                        }
                    }

                    dtVError = new DataTable();

                    // EmpAlw rows carry a ready-made MESSAGE column, so each line prints that text
                    // instead of an employee code.
                    dtVError = dsValidate.Tables["EmpAlw"];
                    if ((dtVError != null) && (dtVError.Rows.Count > 0))
                    {
                        e.UpdateProgress(0, "\r\n\r\nSystem detected the resign employee(s) below still have active recurring deduction, pls. double check.\r\n--------------------------------------------\r\n");
                        sbValidate.Append("\r\n\r\nSystem detected the resign employee(s) below still have active recurring deduction, pls. double check.\r\n--------------------------------------------\r\n");

                        for (int i = 0; i < dtVError.Rows.Count; i++)
                        {
                            sbValidate.Append("@" + (i + 1).ToString() + " : " + dtVError.Rows[i]["MESSAGE"].ToString().Trim() + "\r\n\r\n");
                            int iProcessStatus = Convert.ToInt32((i + 1) * pbProcessStatus.Maximum / dtVError.Rows.Count);
                            e.UpdateProgress(iProcessStatus, "@" + (i + 1).ToString() + " : " + dtVError.Rows[i]["MESSAGE"].ToString().Trim() + "\r\n");
                            isError = true;
                        }
                    }

                    dtVError = new DataTable();
                    // dtEmpSetting has three flag columns parsed with Boolean.Parse, whose text
                    // must be True or False. Each false flag adds its own sentence: an employee
                    // with only IS_DAYRATE_FMLR_CODE_VALID false gets just the daily-rate message.
                    // If all three flags are true, the line carries no reason but still counts as
                    // an error.
                    dtVError = dsValidate.Tables["dtEmpSetting"];
                    if (dtVError.Rows.Count > 0)
                    {
                        e.UpdateProgress(0, "\r\n\r\nInvalid Employee Setting Found.\r\n--------------------------------------------------------------\r\n");
                        sbValidate.Append("\r\n\r\nInvalid Employee Setting Found. Please go to EMS - Pay items - E-payroll To Check.\r\n--------------------------------------------------------------\r\n");
                        for (int i = 0; i < dtVError.Rows.Count; i++)
                        {
                            string _msg = " : Employee Code [" + dtVError.Rows[i]["EMP_NO"].ToString().Trim() + "] : ";
                            _msg += Boolean.Parse(dtVError.Rows[i]["IS_HRS_WORK_PERYEAR_VALID"].ToString().Trim()) ? "" : "Hours worked per year must be greater than 0. \r\n";
                            _msg += Boolean.Parse(dtVError.Rows[i]["IS_DAYRATE_FMLR_CODE_VALID"].ToString().Trim()) ? "" : "Daily Rate Formula cannot be null or empty. \r\n";
                            _msg += Boolean.Parse(dtVError.Rows[i]["IS_NPLRATE_FMLR_CODE_VALID"].ToString().Trim()) ? "" : "Npl Rate Formula cannot be null or empty. \r\n";

                            sbValidate.Append("@" + (i + 1).ToString() + _msg + "\r\n\r\n");
                            int iProcessStatus = Convert.ToInt32((i + 1) * pbProcessStatus.Maximum / dtVError.Rows.Count);
                            e.UpdateProgress(iProcessStatus, "@" + (i + 1).ToString() + _msg + "\r\n");
                            isError = true;
                        }
                    }
                }


                // Start Validation For Check Emp whether had submit reimbursement yet
                DataTable _dt = new DataTable();
                // _dt is declared outside this branch because the employee loop also looks
                // employees up in it. When the approval check is off, _dt stays empty and no one
                // is held back.
                if (EPayrollSession.Customize_Company == "LORREVEX" || EPayrollSession.EmsApproval == "Y")
                {
                    // Session["invalid_audit_approval_lorrevex"] is cleared first so that an
                    // earlier run's list does not remain.
                    Session["invalid_audit_approval_lorrevex"] = null;
   
                    // Fills _dt with employees whose submissions are not cleared, each with a
                    // STATUS code. The messages below read STATUS as P or R under EMS approval,
                    // and as P, D or anything else otherwise.
                    if (!eadapter.GetValidForProcessEmployeeFromAuditMain(tblEmployee, ref _dt, false, (EPayrollSession.EmsApproval == "Y" ? true : false)))
                    {
                        eadapter.CloseDB();
                        throw new System.Exception(eadapter.ErrMsg);
                    }

                    if ((_dt != null) && (_dt.Rows.Count > 0))
                    {
                        
                            // The list is kept in session even when the messages are suppressed.
                            // It is cleared again only when hfSkipApproval is "1".
                            Session["invalid_audit_approval_lorrevex"] = _dt;

                            // Skip msg display in button click type
                            if (hfSkipApproval.Value != "1")
                            {
                            for (int i = 0; i < _dt.Rows.Count; i++)
                                {
                                    //LORREVEX
                                    string PROCESS_NO = _dt.Rows[i]["EMP_NO"].ToString();
                                    // Looks the employee up in _dt again by trimmed,
                                    // case-insensitive EMP_NO. If an employee appears twice, both
                                    // lines show the first row's status.
                                    DataRow rows = _dt.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim().ToUpper() == PROCESS_NO.Trim().ToUpper());
                                    if (rows != null)
                                    {
                                        string status = rows["STATUS"].ToString().Trim();
                                        row = dtEmpStatus.NewRow();
                                        // eo is still 1 here, so every message gets Maximum
                                        // divided by the employee count. With Maximum 100 and 50
                                        // employees, that is 2.
                                        int eg = Convert.ToInt32((eo) * pbProcessStatus.Maximum / tblEmployee.Rows.Count);
                                        if (EPayrollSession.EmsApproval == "Y")
                                        {
                                            // EMS Approval Checking
                                            if (status == "P")
                                            {
                                                e.UpdateProgress(eg, "@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - EMS Approval (Pending)\r\n");
                                                sbValidate.Append("@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - EMS Approval (Pending)\r\n");
                                            }
                                            else if (status == "R")
                                            {
                                                e.UpdateProgress(eg, "@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - EMS Approval (Rejected)\r\n");
                                                sbValidate.Append("@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + "  - EMS Approval (Rejected)\r\n");
                                            }
                                        }
                                        else
                                        {
                                            if (status == "P")
                                            {
                                                e.UpdateProgress(eg, "@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - Approval Pending\r\n");
                                                sbValidate.Append("@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - Approval Pending\r\n");
                                            }
                                            else if (status == "D")
                                            {
                                                e.UpdateProgress(eg, "@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - Approval Disapprove)\r\n");
                                                sbValidate.Append("@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - Approval Disapprove)\r\n");
                                            }
                                            else
                                            {
                                                e.UpdateProgress(eg, "@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - Approval (Audit)\r\n");
                                                sbValidate.Append("@" + (i + 1).ToString() + " Employee Code: " + PROCESS_NO.Trim() + " - Approval (Audit)\r\n");
                                            }
                                        }
                                    }
                                }
                            }

                            // Skip prompt and isError checking when MethodExecute is button click
                            if (hfSkipApproval.Value == "1")
                            {
                                // With hfSkipApproval set to "1", pending approvals do not stop
                                // the run. _dt still lists those employees, though, so the loop
                                // below skips them one by one. Without the flag, any listed
                                // employee makes validation fail.
                                isError = false;
                                Session["invalid_audit_approval_lorrevex"] = null;
                            }
                            else isError = true;
                        
                    }
                }

                // End Validation For Check Emp whether had submit reimbursement yet

                if (isError)
                {
                    // Early exit: the report goes to Session["ProcessStatus"] and Is_error_process
                    // is set to "T". Both connections are closed here because this return skips
                    // the cleanup after the catch, and no employee has been processed.
                    sbValidate.Append("\r\n*Please update employee data accordingly and re-process the payroll. Remember to double check the affected employee’s payroll");

                    Session["ProcessStatus"] = sbValidate;
                    eadapter.CloseDB();
                    Session["Is_error_process"] = "T";
                    _pMain.CONNECTIONS.Close();
                    return;
                }
                else
                {
                    e.UpdateProgress(0, "...");
                    e.UpdateProgress(0, "\r\nData validation process completed...\r\n");
                    e.UpdateProgress(0, "Payroll processing start...\r\n");
                    // Clears the error flag left by an earlier failed run, and a new builder
                    // starts the processing report.
                    Session["Is_error_process"] = null;

                    sbValidate = new StringBuilder();
                }
                #endregion

                //Performance clock
                DateTime dtProcessTrxStart = DateTime.Now;

                // Leave recalc Process
                DataTable dtRecalc = new DataTable();
                // Employees with a leave encashment found during processing are queued here. They
                // are recalculated after the loop, once the adapter connection has been closed.
                dtRecalc.Columns.Add("EMP_NO", typeof(string));
                dtRecalc.Columns.Add("PERIOD", typeof(string));
                dtRecalc.Columns.Add("CYCLE", typeof(string));
                dtRecalc.Columns.Add("EMPLIEU_ID", typeof(int));

                // Walks tblEmployee with the 1-based eo. Each employee ends in exactly one of four
                // outcomes: locked, held for approval, failed Process, or processed.
                for (eo = 1; eo <= tblEmployee.Rows.Count; eo++)
                {
                    string PROCESS_NO = tblEmployee.Rows[eo - 1]["EMP_NO"].ToString().Trim();
                    // A stop request clears the performance data, closes both connections and
                    // leaves the loop. The summary steps after the loop still run with the
                    // employees handled so far.
                    if (e.IsStopped)
                    {
                        Session["PERFORMANCE"] = null;
                        _pMain.CONNECTIONS.Close();
                        eadapter.CloseDB();
                        break;
                    }

                    // Verify whether the employee is locked
                    _locked = false;

                    // PAYTRXGENERATEDB4 is true only for a numeric GENERATEDB4 above zero. For
                    // example, "3" gives true, while "0", "" or non-numeric text give false.
                    if (objLib.isNumeric(tblEmployee.Rows[eo - 1]["GENERATEDB4"].ToString(), System.Globalization.NumberStyles.Number))
                        _pMain.PAYTRXGENERATEDB4 = Convert.ToDouble(tblEmployee.Rows[eo - 1]["GENERATEDB4"]) > 0;
                    else
                        _pMain.PAYTRXGENERATEDB4 = false;

                    // The company-wide lock for this period applies only when the lock owner is
                    // ALL.
                    if (!string.IsNullOrEmpty(sLockOwner) && sLockOwner.Trim().ToUpper() == "ALL")
                    {
                        if (eadapter.GetLockPeriodValue(sLockOwner, country, PERIOD, PROCESS_NO))
                            _locked = true;
                    }

                    DateTime dtPeriodStart;
                    string prevprd = string.Empty;
                    // Derives the previous period: PERIOD 201501 parses as the first day of that
                    // month and steps back to 201412. If PERIOD does not parse, prevprd stays
                    // empty and the auto-lock step is skipped.
                    if (DateTime.TryParseExact(PERIOD + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dtPeriodStart))
                        prevprd = dtPeriodStart.AddMonths(-1).ToString("yyyyMM");

                    if (!string.IsNullOrEmpty(prevprd))
                    {
                        // If the employee's previous period is not locked yet and auto-lock is on
                        // for that employee, the previous period is locked now with value 1. This
                        // does not decide whether the current employee is skipped.
                        if (!eadapter.GetLockPeriodValue(sLockOwner, country, prevprd, tblEmployee.Rows[eo - 1]["EMP_NO"].ToString()))
                        {
                            if (eadapter.GetAutoLockPeriodValue(sLockOwner, country, tblEmployee.Rows[eo - 1]["EMP_NO"].ToString()))
                            {
                                eadapter.SetLockPeriodByEmployee(sLockOwner, country, prevprd, 1, tblEmployee.Rows[eo - 1]["EMP_NO"].ToString());
                            }
                        }
                    }

                    // If the company-wide check did not lock the employee, the employee's own lock
                    // for this cycle and period is checked.
                    if (!_locked)
                    {
                        if (eadapter.GetLockPeriodValueByEmpNo(CYCLE, PERIOD, PROCESS_NO))
                            _locked = true;
                    }

                    #region "LORREVEX Audit Approval"
                    // An employee found in the approval list _dt is held back, and its STATUS
                    // chooses the skip message below.
                    bool _validprocess = true;
                    string _validstatus = string.Empty;
                    if (EPayrollSession.Customize_Company == "LORREVEX" || EPayrollSession.EmsApproval == "Y")
                    {
                      
                        DataRow rows = _dt.AsEnumerable().FirstOrDefault(x => x["EMP_NO"].ToString().Trim().ToUpper() == PROCESS_NO.Trim().ToUpper());
                        if (rows != null)
                        {
                            _validstatus = rows["STATUS"].ToString().Trim();
                            _validprocess = false;
                        }
                    }
                    #endregion
                    // For the customised company, each unlocked and approved employee gets a
                    // bonus-due generation through the employee service before payroll runs. The
                    // filter is built from the employee's department, type, workgroup, occupation
                    // and hire date, and from the session period and queries.
                    if ((!_locked) && _validprocess && EPayrollSession.Customize_Company == "LORREVEX")
                    {
                        BO.AccessToken _accessToken = GetAccessToken();

                        EmployeeService.EmployeeBALClient _EmployeeService = new EmployeeService.EmployeeBALClient();
                        BO.FilterBy _filterBy = new BO.FilterBy();
                        _filterBy.Department = tblEmployee.Rows[eo - 1]["DEPARTMENT_CODE"].ToString().Trim();
                        String __EmpType = tblEmployee.Rows[eo - 1]["EMP_TYPE"].ToString().Trim();
                        String __WorkGrp = tblEmployee.Rows[eo - 1]["WORKGROUP"].ToString().Trim();
                        String __EmpHireDate = tblEmployee.Rows[eo - 1]["HIRED_DATE"].ToString().Trim();

                        List<DataRow> re_ml_empno = new List<DataRow>();
                        // The hire-date limit is 31 December of the current year minus three
                        // months, plus one day. That works out to 1 October of the current year.
                        DateTime dtDayLimit = DateTime.Now;
                        dtDayLimit = new DateTime(dtDayLimit.Year, 12, 31);
                        dtDayLimit = dtDayLimit.AddMonths(-3);
                        DateTime dtHiredDateLimit = dtDayLimit.AddDays(1);
                        _filterBy.RetensionBonus = "F";

                        #region "b. retention eligibility"
                        // Employment type codes map to service categories. HRRT and HRCO map to
                        // HR, and six other codes to ME. MRRT in workgroup ML becomes ML and gets
                        // RetensionBonus "T" when hired before the limit. The three SA codes map
                        // to SE and HRIC to IC, while unlisted codes leave EmploymentType unset.
                        // Convert.ToDateTime throws on an unparsable hire date, which sends the
                        // run into the catch.
                        if (__EmpType == "HRRT" || __EmpType == "HRCO")
                        {
                            _filterBy.EmploymentType = "HR";
                        }
                        else if (__EmpType == "MRRT" || __EmpType == "MRPE" || __EmpType == "MRPO"
                            || __EmpType == "HRFM" || __EmpType == "MRGE" || __EmpType == "HRGE")
                        {
                            _filterBy.EmploymentType = "ME";
                            if (__EmpType == "MRRT")
                            {
                                if (__WorkGrp == "ML")
                                {
                                    _filterBy.EmploymentType = "ML";
                                    if (Convert.ToDateTime(__EmpHireDate) < dtHiredDateLimit)
                                        _filterBy.RetensionBonus = "T";
                                }
                            }
                        }
                        else if (__EmpType == "SAEE" || __EmpType == "SATM" || __EmpType == "SAGA")
                        {
                            _filterBy.EmploymentType = "SE";
                        }
                        else if (__EmpType == "HRIC")
                        {
                            _filterBy.EmploymentType = "IC";
                        }
                        _filterBy.Period.Value = LoginSession.Period;
                        _filterBy.Period.sCycle = LoginSession.Cycle;
                        _filterBy.Code = "";
                        _filterBy.FixedAmount = 0;

                        _filterBy.Query.XQuery = EPayrollSession.XQuery;
                        _filterBy.Query.UQuery = EMSGlobal.UserQuery();
                        _filterBy.UnconfirmedStaff = true;
                        _filterBy.PROCESS_EMPNO = PROCESS_NO;
                        _filterBy.OccupationCode = tblEmployee.Rows[eo - 1]["OCCUPATION_CODE"].ToString().Trim();

                        //only from 02-mar-2015
                        //from 02-mar-2015 - position workgroup : (HRCA) only - monthly pay
                        if (__EmpType.Trim() != "HRCA" && __EmpType != "HRNC" && __EmpType != string.Empty) //monthly pay
                            _EmployeeService.GenerateBonusDue(PERIOD, _filterBy, _accessToken);
                        #endregion
                    }

                    // Locked employee: the processed counter is lowered by one, never below zero,
                    // and a status row with no STATUS text is added.
                    if (_locked)
                    {
                        if (_pMain.ProcessedEmployees > 0)
                            _pMain.ProcessedEmployees = _pMain.ProcessedEmployees - 1;

                        row = dtEmpStatus.NewRow();
                        int _percent = Convert.ToInt32(eo * pbProcessStatus.Maximum / tblEmployee.Rows.Count);
                        e.UpdateProgress(_percent, "@" + eo.ToString() + " EMPLOYEE# : " + PROCESS_NO + " - Skipped (LOCKED)\r\n");
                        sbValidate.Append("@" + eo.ToString() + " EMPLOYEE# : " + PROCESS_NO + " - Skipped (LOCKED)\r\n\r\n");
                        dtEmpStatus.Rows.Add(row);
                    }
                    else if (!_validprocess)
                    {
                        // Held for approval: only messages are written, and the counter and
                        // dtEmpStatus stay unchanged. Under EMS approval, statuses other than P
                        // and R produce no message.
                        row = dtEmpStatus.NewRow();
                        int _percent = Convert.ToInt32(eo * pbProcessStatus.Maximum / tblEmployee.Rows.Count);

                        if (EPayrollSession.EmsApproval == "Y")
                        {
                            // EMS Approval Checking

                            if (_validstatus == "P")
                            {
                                e.UpdateProgress(_percent, "@" + eo.ToString() + " EMPLOYEE# : " + PROCESS_NO.Trim() + " - Skipped - EMS Approval (Pending)\r\n");
                                sbValidate.Append("@" + eo.ToString() + " EMPLOYEE# : " + PROCESS_NO.Trim() + " -- Skipped - EMS Approval (Pending)\r\n\r\n");
                            }
                            else if (_validstatus == "R")
                            {
                                e.UpdateProgress(_percent, "@" + eo.ToString() + " EMPLOYEE# : " + PROCESS_NO.Trim() + " - Skipped - EMS Approval (Rejected)\r\n");
                                sbValidate.Append("@" + eo.ToString() + " EMPLOYEE# : " + PROCESS_NO.Trim() + " -- Skipped - EMS Approval (Rejected)\r\n\r\n");
                            }
                        }
                        else
                        {
                            if (_validstatus == "P")
                            {
                                e.UpdateProgress(_percent, "@" + eo.ToString() + " EMPLOYEE# : " + PROCESS_NO.Trim() + " - Skipped (Approval - Pending)\r\n");
                                sbValidate.Append("@" + eo.ToString() + " EMPLOYEE# : " + PROCESS_NO.Trim() + " - Skipped (Audit - Pending)\r\n\r\n");
                            }
                            else if (_validstatus == "D")
                            {
                                e.UpdateProgress(_percent, "@" + eo.ToString() + " EMPLOYEE# : " + PROCESS_NO.Trim() + " - Skipped (Approval - Disapprove)\r\n");
                                sbValidate.Append("@" + eo.ToString() + " EMPLOYEE# : " + PROCESS_NO.Trim() + " - Skipped (Audit - Disapprove)\r\n\r\n");
                            }
                            else
                            {
                                e.UpdateProgress(_percent, "@" + eo.ToString() + " EMPLOYEE# : " + PROCESS_NO.Trim() + " - Skipped (Audit)\r\n");
                                sbValidate.Append("@" + eo.ToString() + " EMPLOYEE# : " + PROCESS_NO.Trim() + " - Skipped (Audit)\r\n\r\n");
                            }
                        }
                    }
                    else if (!_pMain.Process(tblEmployee.Rows[eo - 1]))
                    {
                        // Process returned false: the counter is lowered as for a locked employee,
                        // a status row with the error text is added, and row_error_count goes up
                        // by one.
                        if (_pMain.ProcessedEmployees > 0)
                            _pMain.ProcessedEmployees = _pMain.ProcessedEmployees - 1;

                        row = dtEmpStatus.NewRow();

                        row["STATUS"] = (PROCESS_NO + " Error occured! ");
                        dtEmpStatus.Rows.Add(row);

                        int _percent = Convert.ToInt32(eo * pbProcessStatus.Maximum / tblEmployee.Rows.Count);
                        e.UpdateProgress(_percent, "Error occurred @ EMPLOYEE#:" + PROCESS_NO);
                        sbValidate.Append("Error occurred @ EMPLOYEE#:" + PROCESS_NO + "\r\n\r\n");
                        row_error_count++;
                    }
                    else
                    {
                        // Processed employee: this row only carries the engine's sEmpStatus text
                        // into the messages below.
                        row = dtEmpStatus.NewRow();
                        row["STATUS"] = _pMain.sEmpStatus;

                        // Leave recalc process
                        if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                        {
                            // With both the time solution and the leave module on, a non-blank
                            // ENCASH_EMP_NO from the engine queues that employee for leave
                            // recalculation, with the engine's period, cycle and ENCASH_ID.
                            if (_pMain.ENCASH_EMP_NO.Trim() != "")
                            {
                                DataRow _dtRow = dtRecalc.NewRow();
                                _dtRow["EMP_NO"] = _pMain.ENCASH_EMP_NO;
                                _dtRow["PERIOD"] = _pMain.PERIOD;
                                _dtRow["CYCLE"] = _pMain.CYCLE;
                                _dtRow["EMPLIEU_ID"] = _pMain.ENCASH_ID;
                                dtRecalc.Rows.Add(_dtRow);
                            }
                        }

                        if (_pMain.SCRIPT_RUN)
                        {
                            // A second pass runs for script-enabled runs, but only when the
                            // adapter reports that formulas run for this employee.
                            // ProcessedEmployees is saved before the extra Process call and
                            // restored after it, so the count does not change. For type "2" runs,
                            // PROCESSEDONETIME is set to 1 first. The second call's return value
                            // is not checked.
                            if (eadapter.IsFormulaRunEmployee(PROCESS_NO, PERIOD, CYCLE, BATCH_GROUP, false, false))
                            {
                                int EMPSTATSCOUNT = _pMain.ProcessedEmployees;
                                _pMain.RunScript = true;
                                if (_pMain.PROCESSTYPE == "2") _pMain.PROCESSEDONETIME = 1;
                                _pMain.Process(tblEmployee.Rows[eo - 1]);
                                _pMain.ProcessedEmployees = EMPSTATSCOUNT;
                            }
                        }

                        int _percent2 = Convert.ToInt32(eo * pbProcessStatus.Maximum / tblEmployee.Rows.Count);

                        sbValidate.Append("@" + eo.ToString() + " : " + row["STATUS"].ToString() + "\r\n\r\n");
                        e.UpdateProgress(_percent2, "@" + eo.ToString() + " : " + row["STATUS"].ToString() + "\r\n");
                    }
                    // Recorded for every employee, including locked and held ones, using whatever
                    // EMPLOYEERESULTS the engine holds at that moment.
                    RESULTLIST.Add(PROCESS_NO, _pMain.EMPLOYEERESULTS);
                    // row_count ends as the full employee count, so the success message reports
                    // every row in tblEmployee, not only the processed ones.
                    row_count = tblEmployee.Rows.Count;

                    //employeee not tally on bank
                    if (_pMain.BankAmountNotTally != string.Empty)
                    {
                        // Bank tally warnings from each employee are joined with blank lines
                        // between them. The combined text later heads the report as a warning
                        // block.
                        AmountNotTally = AmountNotTally + _pMain.BankAmountNotTally + "\r\n\r\n";
                    }
                }

                // Closed before the leave recalculation, which opens the adapter only around each
                // encashment insert.
                eadapter.CloseDB();

                #region "Leave Recalc"
                if (dtRecalc != null && dtRecalc.Rows.Count > 0)
                {
                    pbProcessStatus.Minimum = 0;
                    // The progress bar is rescaled to the queue length, so the item at index r_i
                    // reports r_i+1 directly. Three queued rows give 1, 2, 3.
                    pbProcessStatus.Maximum = dtRecalc.Rows.Count;
                    // 20160907 - Performance Tuning
                    sbValidate.Append("\r\nLeave Recalculate Start\r\n.................................\r\n");
                    e.UpdateProgress(0, "\r\nLeave Recalculate Start\r\n.................................\r\n");

                    for (int r_i = 0; r_i < dtRecalc.Rows.Count; r_i++)
                    {
                        string EMP_NO = dtRecalc.Rows[r_i]["EMP_NO"].ToString().Trim();
                        // These locals hide the PERIOD and CYCLE fields inside the loop and take
                        // the values stored with each queued row.
                        string PERIOD = dtRecalc.Rows[r_i]["PERIOD"].ToString().Trim();
                        string CYCLE = dtRecalc.Rows[r_i]["CYCLE"].ToString().Trim();
                        // An empty EMPLIEU_ID becomes 0, and 0 skips the encashment insert.
                        int EMPLIEU_ID = dtRecalc.Rows[r_i]["EMPLIEU_ID"].ToString() == string.Empty ? 0 : Convert.ToInt32(dtRecalc.Rows[r_i]["EMPLIEU_ID"]);
                        int _percent = Convert.ToInt32((r_i + 1) * pbProcessStatus.Maximum / dtRecalc.Rows.Count);

                        if (EPayrollSession.IsTimesSolution && EPayrollSession.LeaveModule)
                        {
                            // Leave entitlement is computed by calling Compute on the Leave
                            // Calculate type through ReflectionUtilSingleton, passing the login
                            // company, the employee and the year. Only an explicit false counts as
                            // a failure. A null result takes the success path.
                            object oResult = ReflectionUtilSingleton.Instance.InvokeMethod("Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Reflection.Calculate", "Compute", new object[] { LoginSession.Company, EMP_NO, LoginSession.Year });

                            if (oResult != null && !(bool)oResult)
                            {
                                sbValidate.Append("@" + (r_i + 1).ToString() + " : Employee Code [" + EMP_NO + "] - Leave entitlement calculation fail.\r\n\r\n");
                                e.UpdateProgress(_percent, "@" + r_i.ToString() + " : Employee Code " + EMP_NO + " - Leave entitlement calculation fail.\r\n\r\n");
                            }
                            else
                            {
                                sbValidate.Append("@" + (r_i + 1).ToString() + " : Employee Code [" + EMP_NO + "] - Success.\r\n\r\n");
                                e.UpdateProgress(_percent, "@" + r_i.ToString() + " : Employee Code [" + EMP_NO + "] - Success.\r\n\r\n");
                                if (EMPLIEU_ID != 0)
                                {
                                    // The adapter is opened and closed around each insert. An
                                    // insert failure is shown in the progress stream with ErrMsg
                                    // but is not added to the report.
                                    eadapter.OpenDB();
                                    if (!eadapter.InsertAnnualEncash(EMP_NO, PERIOD, CYCLE, EMPLIEU_ID, false))
                                    {
                                        e.UpdateProgress(_percent, "@" + r_i.ToString() + " : Employee Code [" + EMP_NO + "] - Error " + eadapter.ErrMsg + ".\r\n\r\n");
                                    }
                                    eadapter.CloseDB();
                                }
                            }
                        }

                    }

                    sbValidate.Append("\r\nLeave Recalculate End\r\n.................................\r\n\r\n");
                }

                dtRecalc = null;
                #endregion
                if (AmountNotTally != string.Empty)
                {
                    // The warning block is inserted at position 0 so it heads the report, and
                    // Session["BankAndNettNotTally"] is set to "T".
                    sbValidate.Insert(0, "***Warning***\r\n---------------------\r\n" + AmountNotTally + "=============== End ==============\r\n\r\n");
                    Session["BankAndNettNotTally"] = "T";
                }

                // The engine's processed count is stored in session as EMPSTATSCOUNT, after any
                // decrements made for locked or failed employees.
                System.Web.HttpContext.Current.Session["EMPSTATSCOUNT"] = _pMain.ProcessedEmployees;
                if (row_error_count > 0)
                {
                    // Reports the failure total when any Process call failed. Otherwise the else
                    // branch reports row_count employees and sets progress to 100.
                    e.UpdateProgress(tblEmployee.Rows.Count - 1, "Error count @ " + row_error_count.ToString() + " total!");

                    sbValidate.Append("Error count @ " + row_error_count.ToString() + " total!");
                }
                else
                {
                    e.UpdateProgress(100, "Processed [" + Convert.ToString(row_count) + "] employee(s) successful!");

                    sbValidate.Append("Processed [" + Convert.ToString(row_count) + "] employee(s) successful!");
                }

                // The finished report replaces any earlier Session["ProcessStatus"].
                Session["ProcessStatus"] = sbValidate;

                //Performance clock end
                TimeSpan ProTRXProc = dtProcessTrxStart - dtTotalStartTime;

                // Timings are read from the engine again after the loop. ProTRXProc, computed just
                // above, runs from the method start to the start of employee processing. It covers
                // the CPF checks, the settings load, the audit rows and the validation.
                TOTALEXECUTIONTIME = _pMain.TOTALEXECUTIONTIME;
                TOTALINITIALIZATION = _pMain.TOTALINITIALIZATION;
                TOTALBASIC = _pMain.TOTALBASIC;
                CALCNPLOTGRP = _pMain.CALCNPLOTGRP;
                B4PAYTRX = _pMain.B4PAYTRX;
                TOTALCPF = _pMain.TOTALCPF;
                TOTALGRP = _pMain.TOTALGRP;
                TOTALALLOW = _pMain.TOTALALLOW;
                TOTALLEAVE = _pMain.TOTALLEAVE;
                TEST = _pMain.TEST;
                CLEANUP = _pMain.CLEANUP;
                TOTALRESTDAY = _pMain.TOTALRESTDAY;
                TOTALSHIFT = _pMain.TOTALSHIFT;

                int iProcessEmp = _pMain.ProcessedEmployees;

                //record and display the performances

                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Total Data Validation Time: ";
                // Each duration row shows only the Minutes, Seconds and Milliseconds components,
                // so whole hours drop out. 75.5 seconds reads 1 min(s) 15 sec(s) 500 milli(s),
                // while one hour and two minutes reads 2 min(s) 0 sec(s) 0 milli(s). Only the
                // total execution row adds Hours.
                row["PERFVALUE"] = " "
                        + ProTRXProc.Minutes.ToString() + " min(s) "
                        + ProTRXProc.Seconds.ToString() + " sec(s) "
                        + ProTRXProc.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(row);

                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Total Initialization Time: ";
                row["PERFVALUE"] = " "
                        + TOTALINITIALIZATION.Minutes.ToString() + " min(s) "
                        + TOTALINITIALIZATION.Seconds.ToString() + " sec(s) "
                        + TOTALINITIALIZATION.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(row);

                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Total Basic Salary Time: ";
                row["PERFVALUE"] = " "
                        + TOTALBASIC.Minutes.ToString() + " min(s) "
                        + TOTALBASIC.Seconds.ToString() + " sec(s) "
                        + TOTALBASIC.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(row);

                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Total Cal Pre OT Time: ";
                row["PERFVALUE"] = " "
                        + _pMain.TOTALCAL_OT.Minutes.ToString() + " min(s) "
                        + _pMain.TOTALCAL_OT.Seconds.ToString() + " sec(s) "
                        + _pMain.TOTALCAL_OT.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(row);

                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Total Process OT Time: ";
                row["PERFVALUE"] = " "
                        + _pMain.TOTALPRO_OT.Minutes.ToString() + " min(s) "
                        + _pMain.TOTALPRO_OT.Seconds.ToString() + " sec(s) "
                        + _pMain.TOTALPRO_OT.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(row);

                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Total OT Time: ";
                row["PERFVALUE"] = " "
                        + CALCNPLOTGRP.Minutes.ToString() + " min(s) "
                        + CALCNPLOTGRP.Seconds.ToString() + " sec(s) "
                        + CALCNPLOTGRP.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(row);

                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Total Pay Transaction Time: ";
                row["PERFVALUE"] = " "
                        + B4PAYTRX.Minutes.ToString() + " min(s) "
                        + B4PAYTRX.Seconds.ToString() + " sec(s) "
                        + B4PAYTRX.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(row);

                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Total CPF Time: ";
                row["PERFVALUE"] = " "
                        + TOTALCPF.Minutes.ToString() + " min(s) "
                        + TOTALCPF.Seconds.ToString() + " sec(s) "
                        + TOTALCPF.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(row);


                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Total GRP Time: ";
                row["PERFVALUE"] = " "
                        + TOTALGRP.Minutes.ToString() + " min(s) "
                        + TOTALGRP.Seconds.ToString() + " sec(s) "
                        + TOTALGRP.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(row);

                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Total Allowance Time: ";
                row["PERFVALUE"] = " "
                        + TOTALALLOW.Minutes.ToString() + " min(s) "
                        + TOTALALLOW.Seconds.ToString() + " sec(s) "
                        + TOTALALLOW.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(row);

                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Total Restday Time: ";
                row["PERFVALUE"] = " "
                        + TOTALRESTDAY.Minutes.ToString() + " min(s) "
                        + TOTALRESTDAY.Seconds.ToString() + " sec(s) "
                        + TOTALRESTDAY.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(row);

                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Total Shift Time: ";
                row["PERFVALUE"] = " "
                        + TOTALSHIFT.Minutes.ToString() + " min(s) "
                        + TOTALSHIFT.Seconds.ToString() + " sec(s) "
                        + TOTALSHIFT.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(row);
                // 20160907 - Performance Tuning

                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Total Leave Time: ";
                row["PERFVALUE"] = " "
                        + TOTALLEAVE.Minutes.ToString() + " min(s) "
                        + TOTALLEAVE.Seconds.ToString() + " sec(s) "
                        + TOTALLEAVE.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(row);

                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Total Test Time: ";
                // The test time is shown only when at least one employee was processed. Otherwise
                // it reads 0 sec(s).
                row["PERFVALUE"] = (iProcessEmp > 0 ? //not to display if ZERO processed employees
                          TEST.Minutes.ToString() + " min(s) "
                        + TEST.Seconds.ToString() + " sec(s) "
                        + TEST.Milliseconds.ToString() + " milli(s) "
                        : "0 sec(s)");
                _PERFORMANCE.Rows.Add(row);

                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Number of Employees: ";
                row["PERFVALUE"] = iProcessEmp.ToString() + " record(s) ";
                _PERFORMANCE.Rows.Add(row);

                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Total Execution Time: ";
                row["PERFVALUE"] = " "
                        + TOTALEXECUTIONTIME.Hours.ToString() + " hr(s)  "
                        + TOTALEXECUTIONTIME.Minutes.ToString() + " min(s) "
                        + TOTALEXECUTIONTIME.Seconds.ToString() + " sec(s)"
                        + TOTALEXECUTIONTIME.Milliseconds.ToString() + " milli(s)";
                _PERFORMANCE.Rows.Add(row);

                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Unaccounted Time: ";
                // Total execution in seconds minus nine measured phases. Shift, test, clean-up and
                // the two OT sub-timings are not subtracted. For example, 100 seconds in total
                // with the phases summing to 90 gives 10 sec(s).
                row["PERFVALUE"] = " " + (
                        TOTALEXECUTIONTIME.TotalSeconds -
                        (
                            TOTALINITIALIZATION.TotalSeconds
                            + TOTALBASIC.TotalSeconds
                            + CALCNPLOTGRP.TotalSeconds
                            + B4PAYTRX.TotalSeconds
                            + TOTALCPF.TotalSeconds
                            + TOTALGRP.TotalSeconds
                            + TOTALALLOW.TotalSeconds
                            + TOTALLEAVE.TotalSeconds
                            + TOTALRESTDAY.TotalSeconds
                        )
                    ).ToString() + " sec(s) ";
                _PERFORMANCE.Rows.Add(row);

                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Clean-up Time: ";
                row["PERFVALUE"] = " "
                        + CLEANUP.Minutes.ToString() + "min(s) "
                        + CLEANUP.Seconds.ToString() + " sec(s) "
                        + CLEANUP.Milliseconds.ToString() + " milli(s) ";
                _PERFORMANCE.Rows.Add(row);

                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Average Processing Time: ";
                // Total execution seconds divided by processed employees, to two decimals: 120
                // seconds over 48 employees gives 2.50 sec(s). With zero employees the division is
                // avoided and the row shows 0 sec(s).
                row["PERFVALUE"] = (iProcessEmp > 0 ? //not to display if ZERO processed employees
                            String.Format("{0:n2}", Convert.ToDouble(TOTALEXECUTIONTIME.TotalSeconds / iProcessEmp)) + " sec(s) "
                         : "0 sec(s)"
                    );
                _PERFORMANCE.Rows.Add(row);

                row = _PERFORMANCE.NewRow();
                row["PERFTITLE"] = "Error Count: ";
                row["PERFVALUE"] = _pMain.ERRORCOUNT.ToString();
                _PERFORMANCE.Rows.Add(row);

                if (_pMain.ERRORCOUNT > 0)
                {
                    // ErrMsg is read from index 1 through ERRORCOUNT inclusive, with one row per
                    // entry titled Error #1, Error #2 and so on.
                    for (int i = 1; i <= _pMain.ERRORCOUNT; i++)
                    {
                        row = _PERFORMANCE.NewRow();
                        row["PERFTITLE"] = "Error #" + i.ToString();
                        row["PERFVALUE"] = _pMain.ErrMsg[i];
                        _PERFORMANCE.Rows.Add(row);
                    }
                }

                // Stored whenever the run gets this far, including after a stop request. The stop
                // had cleared Session["PERFORMANCE"], and it is set here again with the partial
                // figures.
                Session["PERFORMANCE"] = _PERFORMANCE;

                // Reopened for the CPF reference check, which passes sSQLFilterPastYear and the
                // employee table to the adapter. The check is skipped when Skip_CpfRef_Validation
                // is "1".
                eadapter.OpenDB();

                //***check if any employee with cpf reference numbers >< comparison from last 12 months
                if (EPayrollSession.Skip_CpfRef_Validation != "1")
                {
                    eadapter.GetMessageLogCPFREFCheck(PERIOD, CYCLE, "SINGAPORE", "PROCESS.ASPX", sSQLFilterPastYear, tblEmployee);
                }
                //***check ends here
                Session["txtMessage"] = txtLogMessageBox.Text;
                // The log box text has already been saved to Session["txtMessage"] before this
                // close.
                eadapter.CloseDB();
            }
            catch (System.Exception exe)
            {
                // Any exception in the try block is written to the application log and then to the
                // message log under PROCESS.ASPX for this period and cycle. The method then
                // continues to the cleanup below instead of rethrowing, so
                // Session["ProcessStatus"] keeps whatever it held before.
                Log("Failed to process payroll", exe);
                DataTable _dterr = new DataTable();
                // The message log writes through the engine's connection and transaction, while
                // eadapter is opened only around the write.
                Lorrerex.PayrollCore.BusinessLogic.MESSAGELOG objMessageLog = new Lorrerex.PayrollCore.BusinessLogic.MESSAGELOG(_pMain.CONNECTIONS, _pMain.TRANSACTIONS);
                eadapter.OpenDB();//added on 17/06/2015
                objMessageLog.LogThis(exe.Message, 0, "PROCESS.ASPX", PERIOD, CYCLE, "", "PROCESS");
                eadapter.CloseDB();
                objMessageLog = null;
            }

            // Cleanup runs after both a normal finish and a caught exception, while the early
            // validation return closes the engine connection itself. The engine and adapter
            // references are dropped before a forced garbage collection.
            _pMain.CONNECTIONS.Close();
            _pMain = null;
            eadapter = null;
            GC.Collect();

        }
    }
}
