/*
 * Saves manually changed fund contribution amounts for one employee's payroll period and cycle,
 * writes audit rows for the amounts that changed, and then reruns the payroll calculation for that
 * employee. btnChangeFundSave_Click parses the popup's text boxes and reads the employee's
 * department, cost centre, category, company, batch group and employer reference from the employee
 * table. When multi-currency is on, it also works out a local-currency rate, then passes
 * everything to RunObj.InsertChangeFund. It then compares each new amount with the earlier value
 * held in a hidden field and records an audit entry for each one that is non-zero and different.
 * Finally it calls the Singapore or Indonesia recompute method; each builds a payroll engine,
 * picks a run type from CYCLE and TRIALMODE, runs it once and again if SCRIPT_RUN is set, and
 * refreshes the page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Globalization;
using AjaxControlToolkit;

using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Connection ;
using Lorrerex.PayrollCore.Lib ;
using Lorrerex.PayrollCore.Core ;
using Lorrerex.PayrollCore.DataAccess ;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetail : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        #region Form Event

        /// <summary>
        /// Handles the save button of the change-fund popup. The steps run in a set order: the new
        /// amounts are inserted, the audit rows are written on RunObj's connection and transaction,
        /// and RunObj is closed. Only then does the recompute run, and it builds its own engine
        /// from the database name, user and server rather than from RunObj.
        /// </summary>
        protected void btnChangeFundSave_Click(object sender, EventArgs e)
        {
            // The popup is hidden first, so it stays closed on this postback whichever branches
            // the rest of the handler takes.
            ModalPopupChangeFund.Hide();
            string sDepartment = string.Empty;
            string sDivision = string.Empty;
            string sCategory = string.Empty;
            string sCompanyCode = string.Empty;
            string sEmployerCpfRef = string.Empty;
            // Each amount defaults to 0, which also serves as "not entered". A blank or
            // non-numeric box leaves 0 here, and the audit step later skips any amount equal to 0.
            double cpfEE = 0;
            double cpfER = 0;
            double fwl = 0;
            double sdf = 0;

            double jknEE = 0;
            double jknER = 0;
            double jpEE = 0;
            double jpER = 0;
            Library lib = new Library();

            System.Data.DataTable dt = new System.Data.DataTable();

            if (txtChangeFundCPFEE != null && !string.IsNullOrEmpty(txtChangeFundCPFEE.Text) && lib.isNumeric(txtChangeFundCPFEE.Text.Trim(), NumberStyles.Float))
            {
                cpfEE = Convert.ToDouble(txtChangeFundCPFEE.Text);
            }
            if (txtChangeFundCPFER != null && !string.IsNullOrEmpty(txtChangeFundCPFER.Text) && lib.isNumeric(txtChangeFundCPFER.Text.Trim(), NumberStyles.Float))
            {
                cpfER = Convert.ToDouble(txtChangeFundCPFER.Text);
            }
            if (txtChangeFundFWL != null && !string.IsNullOrEmpty(txtChangeFundFWL.Text) && lib.isNumeric(txtChangeFundFWL.Text.Trim(), NumberStyles.Float))
            {
                fwl = Convert.ToDouble(txtChangeFundFWL.Text);
            }
            if (txtChangeFundSDF != null && !string.IsNullOrEmpty(txtChangeFundSDF.Text) && lib.isNumeric(txtChangeFundSDF.Text.Trim(), NumberStyles.Float))
            {
                sdf = Convert.ToDouble(txtChangeFundSDF.Text);
            }
            // The four extra amounts are read only for INDONESIA. For any other country they stay
            // 0, and the shorter InsertChangeFund overload is used further down.
            if (_sCountry == "INDONESIA")
            {
                if (txtJKNEmployeeChangeFund != null && !string.IsNullOrEmpty(txtJKNEmployeeChangeFund.Text) && lib.isNumeric(txtJKNEmployeeChangeFund.Text.Trim(), NumberStyles.Float))
                {
                    jknEE = Convert.ToDouble(txtJKNEmployeeChangeFund.Text);
                }
                if (txtJKNEmployerChangeFund != null && !string.IsNullOrEmpty(txtJKNEmployerChangeFund.Text) && lib.isNumeric(txtJKNEmployerChangeFund.Text.Trim(), NumberStyles.Float))
                {
                    jknER = Convert.ToDouble(txtJKNEmployerChangeFund.Text);
                }
                if (txtJPEmployeeChangeFund != null && !string.IsNullOrEmpty(txtJPEmployeeChangeFund.Text) && lib.isNumeric(txtJPEmployeeChangeFund.Text.Trim(), NumberStyles.Float))
                {
                    jpEE = Convert.ToDouble(txtJPEmployeeChangeFund.Text);
                }
                if (txtJPEmployerChangeFund != null && !string.IsNullOrEmpty(txtJPEmployerChangeFund.Text) && lib.isNumeric(txtJPEmployerChangeFund.Text.Trim(), NumberStyles.Float))
                {
                    jpER = Convert.ToDouble(txtJPEmployerChangeFund.Text);
                }
            }

            // RunObj is a page member and is created only when null. The same adapter and its
            // connection then serve the employee lookup, the insert and every audit row below.
            if (RunObj == null)
            {
                RunObj = new PayrollRunAdapter();
            }

            RunObj.OpenDB();
            // Fetches the employee row by EMP_NO, appended as a filter to XQUERY plus UQUERY.
            // Single quotes in EMPCODE are doubled, so A'B becomes A''B inside the SQL literal,
            // and a null EMPCODE becomes an empty string.
            RunObj.GetEmployeeTableLimited(XQUERY + UQUERY, " AND EMPLOYEE.EMP_NO='" + (EMPCODE ?? string.Empty).Replace("'", "''") + "' ", ref dt);

            // Each organisational code falls back to an empty string when no row came back or the
            // column is empty. This means InsertChangeFund always receives non-null strings for
            // these four codes.
            if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["DEPARTMENT_CODE"] != null && !string.IsNullOrEmpty(dt.Rows[0]["DEPARTMENT_CODE"].ToString()))
            {
                sDepartment = dt.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
            }
            else { sDepartment = ""; }

            if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["COST_CENTRE_CODE"] != null && !string.IsNullOrEmpty(dt.Rows[0]["COST_CENTRE_CODE"].ToString()))
            {
                sDivision = dt.Rows[0]["COST_CENTRE_CODE"].ToString().Trim();
            }
            else { sDivision = ""; }

            if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["CATEGORY_CODE"] != null && !string.IsNullOrEmpty(dt.Rows[0]["CATEGORY_CODE"].ToString()))
            {
                sCategory = dt.Rows[0]["CATEGORY_CODE"].ToString().Trim();
            }
            else { sCategory = ""; }

            if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["COMPANYCODE"] != null && !string.IsNullOrEmpty(dt.Rows[0]["COMPANYCODE"].ToString()))
            {
                sCompanyCode = dt.Rows[0]["COMPANYCODE"].ToString().Trim();
            }
            else
            {
                sCompanyCode = "";
            }

            // BATCH_GROUP is taken from the employee row only when the page has none yet; a value
            // already set on the page is kept.
            if(string.IsNullOrEmpty(BATCH_GROUP) && dt != null && dt.Rows.Count > 0)
            {
                BATCH_GROUP = dt.Rows[0]["BATCH_GROUP"].ToString().Trim();
            }

            // The employer reference follows the same empty-string fallback and is passed both to
            // InsertChangeFund and nowhere else in this handler.
            if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["EMPLOYER_CPF_REF"] != null && !string.IsNullOrEmpty(dt.Rows[0]["EMPLOYER_CPF_REF"].ToString()))
            {
                sEmployerCpfRef = dt.Rows[0]["EMPLOYER_CPF_REF"].ToString().Trim();
            }
            else
            {
                sEmployerCpfRef = "";
            }

            // fexratedeno holds the looked-up exchange rate, and flocalccydeno holds the rate
            // actually passed to InsertChangeFund. Both stay 0 when multi-currency is off.
            double fexratedeno = 0.00;
            double flocalccydeno = 0.00;

            // NewConnection(false) comes before the _PAYPARA1 and _EXRATE lookups, which take
            // CONNECTIONS and TRANSACTIONS. EndConnection follows them, before the insert runs on
            // RunObj.
            NewConnection(false);

            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                _PAYPARA1 pg = new _PAYPARA1(CONNECTIONS, TRANSACTIONS);
                // LOCAL_CURR_CODE is overwritten from the company profile only when that profile
                // loads. Otherwise the value already on the page is kept.
                if (pg.LoadByKey(EPayrollSession.sCompanyProfileCode))
                {
                    LOCAL_CURR_CODE = pg.LOCAL_CURR_CODE;
                }
                pg = null;

                _EXRATE ex = new _EXRATE(CONNECTIONS, TRANSACTIONS);
                // The rate is keyed by local currency, FCURR_CODE and PERIOD. Rewind is called
                // before EX_RATE is read, and a missing rate row gives 0.
                if (ex.LoadByKey(LOCAL_CURR_CODE, FCURR_CODE, PERIOD))
                {
                    ex.Rewind();
                    fexratedeno = ex.EX_RATE;
                }
                else
                {
                    fexratedeno = 0.00;
                }
                ex = null;

                // Rate choice, traced: if either code is blank, the result is 0. If both are USD,
                // the result is 1. If local is SGD and foreign is USD, the result is the looked-up
                // EX_RATE, which is itself 0 when no rate row exists. Calling Trim here requires
                // both codes to be non-null.
                if (FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
                {
                    if (string.IsNullOrEmpty(FCURR_CODE))
                        flocalccydeno = 1;
                    else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                        flocalccydeno = 1;
                    else
                        flocalccydeno = fexratedeno;
                }
                else
                {
                    flocalccydeno = 0;
                }

            }
            EndConnection();

            // The INDONESIA overload also carries the two JKN and two JP amounts. The shared
            // arguments keep the same order in both calls, and TRIALMODE, a char, is passed as its
            // one-letter string.
            if (_sCountry == "INDONESIA")
            {
                RunObj.InsertChangeFund(PERIOD, CYCLE, EMPCODE, sDepartment, sDivision, sCategory, sCompanyCode, BATCH_GROUP, TRIALMODE.ToString(), sdf, fwl, cpfEE, cpfER, sEmployerCpfRef, jknEE, jknER, jpEE, jpER, FCURR_CODE, LOCAL_CURR_CODE, flocalccydeno);
            }
            else
            {
                RunObj.InsertChangeFund(PERIOD, CYCLE, EMPCODE, sDepartment, sDivision, sCategory, sCompanyCode, BATCH_GROUP, TRIALMODE.ToString(), sdf, fwl, cpfEE, cpfER, sEmployerCpfRef, FCURR_CODE, LOCAL_CURR_CODE, flocalccydeno);
            }

            //Saving for Audit Trail
            string CPFEE, CPFER, SDF, FWL;

            // These are the field names written to the audit trail. For INDONESIA the same four
            // slots are relabelled: the CPF employee and employer amounts are logged as
            // FIXED_JST_EE and FIXED_JST_ER, FWL as JST, and SDF as FUNCTION.
            CPFEE = "FIXED_CPF_EE";
            CPFER = "FIXED_CPF_ER";
            FWL = "FIXED_FWL";
            SDF = "FIXED_SDF";
            if (_sCountry == "INDONESIA")
            {
                CPFEE = "FIXED_JST_EE";
                CPFER = "FIXED_JST_ER";
                FWL = "JST";
                SDF = "FUNCTION";
            }

            //Saving for Audit Trail
            _ORIGINAL_CPFER = hfChagneFundCpfER.Value != string.Empty ? Convert.ToDouble(hfChagneFundCpfER.Value) : 0.00;
            _ORIGINAL_CPFEE = hfChangeFundCpfEE.Value != string.Empty ? Convert.ToDouble(hfChangeFundCpfEE.Value) : 0.00;
            _ORIGINAL_FWL = hfChangeFundFWL.Value != string.Empty ? Convert.ToDouble(hfChangeFundFWL.Value) : 0.00;
            _ORIGINAL_SDF = hfChangeFundSDF.Value != string.Empty ? Convert.ToDouble(hfChangeFundSDF.Value) : 0.00;

            if (_sCountry == "INDONESIA")
            {
                _ORI_JKN_EE = hfJKNEmployeeChangeFund.Value != string.Empty ? Convert.ToDouble(hfJKNEmployeeChangeFund.Value) : 0.00;
                _ORI_JKN_ER = hfJKNEmployerChangeFund.Value != string.Empty ? Convert.ToDouble(hfJKNEmployerChangeFund.Value) : 0.00;
                _ORI_JP_EE = hfJPEmployeeChnageFund.Value != string.Empty ? Convert.ToDouble(hfJPEmployeeChnageFund.Value) : 0.00;
                _ORI_JP_ER = hfJPEmployerChangeFund.Value != string.Empty ? Convert.ToDouble(hfJPEmployerChangeFund.Value) : 0.00;
            }

            // An audit row is written only when the new amount is non-zero and differs from the
            // earlier one. For example, earlier 100 and new 120 logs 100 to 120, while clearing
            // the box to 0 logs nothing. Each AUDIT object is bound to RunObj's connection and
            // transaction and is dropped after Generate.
            if (cpfEE != 0 && cpfEE != _ORIGINAL_CPFEE)
            {
                auditmain = new AUDIT(RunObj.DB.CONNECTIONS, RunObj.DB.TRANSACTIONS);
                auditmain.Generate("P_HTRX", CPFEE, _ORIGINAL_CPFEE.ToString(), cpfEE.ToString(), UserID, System.DateTime.Now, EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE); auditmain = null;
            }

            if (cpfER != 0 && cpfER != _ORIGINAL_CPFER)
            {
                auditmain = new AUDIT(RunObj.DB.CONNECTIONS, RunObj.DB.TRANSACTIONS);
                auditmain.Generate("P_HTRX", CPFER, _ORIGINAL_CPFER.ToString(), cpfER.ToString(), UserID, System.DateTime.Now, EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE); auditmain = null;
            }

            if (fwl != 0 && fwl != _ORIGINAL_FWL)
            {
                auditmain = new AUDIT(RunObj.DB.CONNECTIONS, RunObj.DB.TRANSACTIONS);
                auditmain.Generate("P_HTRX", FWL, _ORIGINAL_FWL.ToString(), fwl.ToString(), UserID, System.DateTime.Now, EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE); auditmain = null;
            }

            if (sdf != 0 && sdf != _ORIGINAL_SDF)
            {
                auditmain = new AUDIT(RunObj.DB.CONNECTIONS, RunObj.DB.TRANSACTIONS);
                auditmain.Generate("P_HTRX", SDF, _ORIGINAL_SDF.ToString(), sdf.ToString(), UserID, System.DateTime.Now, EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE); auditmain = null;
            }

            // The four INDONESIA checks use the same non-zero-and-different rule but log fixed
            // field names and compare against the ORI_ members.
            if (_sCountry == "INDONESIA")
            {
                if (jknEE != 0 && jknEE != ORI_JKN_EE)
                {
                    auditmain = new AUDIT(RunObj.DB.CONNECTIONS, RunObj.DB.TRANSACTIONS);
                    auditmain.Generate("P_HTRX", "FIXED_JKNEE", ORI_JKN_EE.ToString(), jknEE.ToString(), UserID, System.DateTime.Now, EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE); auditmain = null;
                }

                if (jknER != 0 && jknER != ORI_JKN_ER)
                {
                    auditmain = new AUDIT(RunObj.DB.CONNECTIONS, RunObj.DB.TRANSACTIONS);
                    auditmain.Generate("P_HTRX", "FIXED_JKNER", ORI_JKN_ER.ToString(), jknER.ToString(), UserID, System.DateTime.Now, EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE); auditmain = null;
                }

                if (jpEE != 0 && jpEE != ORI_JP_EE)
                {
                    auditmain = new AUDIT(RunObj.DB.CONNECTIONS, RunObj.DB.TRANSACTIONS);
                    auditmain.Generate("P_HTRX", "FIXED_JPEE", ORI_JP_EE.ToString(), jpEE.ToString(), UserID, System.DateTime.Now, EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE); auditmain = null;
                }

                if (jpER != 0 && jpER != ORI_JP_ER)
                {
                    auditmain = new AUDIT(RunObj.DB.CONNECTIONS, RunObj.DB.TRANSACTIONS);
                    auditmain.Generate("P_HTRX", "FIXED_JPER", ORI_JP_ER.ToString(), jpER.ToString(), UserID, System.DateTime.Now, EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE); auditmain = null;
                }
            }

            // All writes through RunObj happen before this close; neither recompute method below
            // uses RunObj.
            RunObj.CloseDB();

            // Only SINGAPORE and INDONESIA trigger a recompute. For any other country, the amounts
            // are saved and audited but the payroll figures are not recalculated here.
            if (_sCountry == "SINGAPORE") { SingaporeChangeFundProcess(); }
            if (_sCountry == "INDONESIA") { IndonesiaChangeFundProcess(); }

            btnNewAllow.Enabled = true;

            // The earlier amounts are copied into the hfOriginalValue fields. For INDONESIA, the
            // JKN and JP hidden fields are reset from the ORI_ members.
            hfOriginalValueER.Value = _ORIGINAL_CPFER.ToString();
            hfOriginalValueEE.Value = _ORIGINAL_CPFEE.ToString();
            hfOriginalValueFWL.Value = _ORIGINAL_FWL.ToString();
            hfOriginalValueSDF.Value = _ORIGINAL_SDF.ToString();

            if (_sCountry == "INDONESIA")
            {
                hfJKNEmployeeChangeFund.Value = ORI_JKN_EE.ToString();
                hfJKNEmployerChangeFund.Value = ORI_JKN_ER.ToString();
                hfJPEmployeeChnageFund.Value = ORI_JP_EE.ToString();
                hfJPEmployerChangeFund.Value = ORI_JP_ER.ToString();
            }
        }

        /// <summary>
        /// Recomputes this employee's payroll with SET_FUNDS on and RELOADBASIC, RECALC, IS_PROCESS
        /// and TRIAL_RUN off, copying other settings from the session. The run type follows CYCLE
        /// and TRIALMODE: "B" with 'T' runs ProcessBonus as BONUSTRIAL, "B" alone runs ProcessBonus
        /// as BONUS, "S" runs Process as SPECIAL, and anything else runs Process with the CTYPE
        /// chosen below.
        /// </summary>
        protected void SingaporeChangeFundProcess()
        {
            PAYROLL_MAIN process = new PAYROLL_MAIN(PERIOD, CYCLE,
                               _sDBName,
                               _sUser,
                               _sUserId,
                               _sServer);

            process.ISENCRYPT = EPayrollSession.IsEncrypt;
            process.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            process.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            process.IsCurrencyPO = EPayrollSession.IsCurrencyPO;

            process.RELOADBASIC = false;
            process.RECALC = false;
            process.IS_PROCESS = false;
            process.IsCurrencyPO = EPayrollSession.IsCurrencyPO;  

            // CTYPE starts as CASUAL when CasualLabourSystem is "1" and as empty otherwise. The
            // bonus and special branches replace it, so it only survives for a regular cycle.
            if (EPayrollSession.CasualLabourSystem == "1") { process.CTYPE = "CASUAL"; }
            else { process.CTYPE = ""; }
            process.TRIAL_RUN = false;
            process.BATCH_GROUP = txtBatch.Text;
            // COUNTRY comes from the session's EPayrollToken and defaults to SINGAPORE when empty.
            // The cast requires the token to be present in the session.
            process.COUNTRY = !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
            process.SET_FUNDS = true;
            process.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
            process.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
            process.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            process.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
            // IS_ADJ_BASIC is passed as the string "T" or "F" according to the checkbox.
            process.IS_ADJ_BASIC = chkIsAdjustBasic.Checked ? "T" : "F";

            if(CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                process.CTYPE = "BONUSTRIAL";
                process.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                process.CTYPE = "BONUS";
                process.ProcessBonus(EMPCODE);
            }

            else if (CYCLE.Trim() == "S")
            {
                process.CTYPE = "SPECIAL";
                process.Process(EMPCODE);
            }
            else
            {
                process.Process(EMPCODE);
            }

            // When the first run leaves SCRIPT_RUN set, the same branch is run a second time for
            // this employee.
            if (process.SCRIPT_RUN)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {
                    process.CTYPE = "BONUSTRIAL";
                    process.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    process.CTYPE = "BONUS";
                    process.ProcessBonus(EMPCODE);
                }

                else if (CYCLE.Trim() == "S")
                {
                    process.CTYPE = "SPECIAL";
                    process.Process(EMPCODE);
                }
                else
                {
                    process.Process(EMPCODE);
                }
            }

            // The engine's connection and transaction are copied to the page before
            // RefreshDisplay. The engine's connection is closed only after the refresh, so that
            // connection is still open while the refresh runs.
            CONNECTIONS = process.CONNECTIONS;
            TRANSACTIONS = process.TRANSACTIONS;
            Session["bRowEditing"] = false;
            RefreshDisplay();

            process.CONNECTIONS.Close();
            process = null;

        }

        /// <summary>
        /// Follows the same flow as SingaporeChangeFundProcess but uses INDO_MAIN. Here CTYPE
        /// always starts empty, LOGIN_USER is set, the NPL hourly-rate session flag is passed, and
        /// no casual-labour or customisation settings are copied. The CYCLE and TRIALMODE branching
        /// and the SCRIPT_RUN second pass match the Singapore method.
        /// </summary>
        protected void IndonesiaChangeFundProcess()
        {
            INDO_MAIN process = new INDO_MAIN(PERIOD, CYCLE,
                       _sDBName,
                       _sUser,
                       _sUserId,
                       _sServer);

            process.ISENCRYPT = EPayrollSession.IsEncrypt;
            process.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            process.LOGIN_USER = UserID;
            process.RELOADBASIC = false;
            process.RECALC = false;
            process.CTYPE = "";
            process.TRIAL_RUN = false;
            process.BATCH_GROUP = txtBatch.Text;
            process.COUNTRY = !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
            process.SET_FUNDS = true;
            process.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
            process.IS_ADJ_BASIC = chkIsAdjustBasic.Checked ? "T" : "F";

            // IsRecalcuateInco is true only when chkComputeInco is ticked.
            process.IsRecalcuateInco = (chkComputeInco.Checked) ? true : false;

            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                process.CTYPE = "BONUSTRIAL";
                process.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                process.CTYPE = "BONUS";
                process.ProcessBonus(EMPCODE);
            }

            else if (CYCLE.Trim() == "S")
            {
                process.CTYPE = "SPECIAL";
                process.Process(EMPCODE);
            }
            else
            {
                process.Process(EMPCODE);
            }

            // A set SCRIPT_RUN after the first run triggers a second pass through the same branch.
            if (process.SCRIPT_RUN)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {
                    process.CTYPE = "BONUSTRIAL";
                    process.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    process.CTYPE = "BONUS";
                    process.ProcessBonus(EMPCODE);
                }

                else if (CYCLE.Trim() == "S")
                {
                    process.CTYPE = "SPECIAL";
                    process.Process(EMPCODE);
                }
                else
                {
                    process.Process(EMPCODE);
                }
            }

            // As in the Singapore method, the page takes the engine's connection and transaction
            // before refreshing, and the connection is closed afterwards.
            CONNECTIONS = process.CONNECTIONS;
            TRANSACTIONS = process.TRANSACTIONS;

            Session["bRowEditing"] = false;
            RefreshDisplay();

            process.CONNECTIONS.Close();
            process = null;

        }

        #endregion
    }
}
