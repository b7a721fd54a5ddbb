/*
 * Saves the manual fund amounts entered in the change-fund popup for the current employee, period
 * and cycle, then recomputes that employee's payroll. It reads the amounts from text boxes and
 * looks up the employee's department, cost centre, category, company and employer reference codes.
 * In multi-currency mode it also works out a currency unit, and then writes everything through
 * RunObj.InsertChangeFund. An audit row is written for each amount that changed, on RunObj's open
 * connection, so all writes finish before RunObj.CloseDB. The country-specific recompute then
 * hands its connection to the page for RefreshDisplay, and the original values are copied back
 * into hidden fields for the next round trip.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web;
using Infragistics.WebUI.UltraWebGrid;
using FlexCel.Report;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollCore.Core;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.eSolution.ePayroll.Core;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailbonus : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// The order of steps matters: parse inputs, look up the employee, resolve currency,
        /// insert, audit, close RunObj, recompute, then restore hidden fields. The audit writes use
        /// RunObj.DB, so they must come before CloseDB.
        /// </summary>
        protected void btnChangeFundSave_Click(object sender, EventArgs e)
        {
            ModalPopupChangeFund.Hide();
            string _deptCode = string.Empty, _costCode = string.Empty, _categoryCode = string.Empty, _companyCode = "";
            string _employerCpfRef = string.Empty;
            // Every amount starts at 0. A box left blank or holding non-numeric text keeps 0, and
            // 0 is also treated as "nothing entered" by the audit checks below, so such a box
            // produces no audit row.
            double _TXT_SDF = 0, _TXT_FWL = 0, _TXT_CPF_EE = 0, _TXT_CPF_ER = 0, _TargetChangeFundJKNEmployer = 0, _TargetChangeFundJKNEmployee = 0, _TargetChangeFundJPEmployer = 0, _TargetChangeFundJPEmployee = 0;
            Library library = new Library();
            DataTable dt = new DataTable();
            // Each box is parsed only if the control exists, its text is not empty and isNumeric
            // accepts it under NumberStyles.Float. For example, "12.5" gives 12.5, while "abc"
            // leaves the value at 0 instead of throwing.
            if (txtChangeFundCPFEE != null && !string.IsNullOrEmpty(txtChangeFundCPFEE.Text) && library.isNumeric(txtChangeFundCPFEE.Text.Trim(), System.Globalization.NumberStyles.Float))
            {
                _TXT_CPF_EE = Convert.ToDouble(txtChangeFundCPFEE.Text);
            }
            if (txtChangeFundCPFER != null && !string.IsNullOrEmpty(txtChangeFundCPFER.Text) && library.isNumeric(txtChangeFundCPFER.Text.Trim(), System.Globalization.NumberStyles.Float))
            {
                _TXT_CPF_ER = Convert.ToDouble(txtChangeFundCPFER.Text);
            }
            if (txtChangeFundFWL != null && !string.IsNullOrEmpty(txtChangeFundFWL.Text) && library.isNumeric(txtChangeFundFWL.Text.Trim(), System.Globalization.NumberStyles.Float))
            {
                _TXT_FWL = Convert.ToDouble(txtChangeFundFWL.Text);
            }
            if (txtChangeFundSDF != null && !string.IsNullOrEmpty(txtChangeFundSDF.Text) && library.isNumeric(txtChangeFundSDF.Text.Trim(), System.Globalization.NumberStyles.Float))
            {
                _TXT_SDF = Convert.ToDouble(txtChangeFundSDF.Text);
            }
            // The four JKN/JP amounts are read only for Indonesia. For other countries they stay 0
            // and are never passed to InsertChangeFund.
            if (_sCountry == "INDONESIA")
            {
                if (txtJKNEmployeeChangeFund != null && !string.IsNullOrEmpty(txtJKNEmployeeChangeFund.Text) &&
                    library.isNumeric(txtJKNEmployeeChangeFund.Text.Trim(), System.Globalization.NumberStyles.Float))
                {
                    _TargetChangeFundJKNEmployee = Convert.ToDouble(txtJKNEmployeeChangeFund.Text);
                }
                if (txtJKNEmployerChangeFund != null && !string.IsNullOrEmpty(txtJKNEmployerChangeFund.Text) &&
                    library.isNumeric(txtJKNEmployerChangeFund.Text.Trim(), System.Globalization.NumberStyles.Float))
                {
                    _TargetChangeFundJKNEmployer = Convert.ToDouble(txtJKNEmployerChangeFund.Text);
                }

                if (txtJPEmployeeChangeFund != null && !string.IsNullOrEmpty(txtJPEmployeeChangeFund.Text) &&
                    library.isNumeric(txtJPEmployeeChangeFund.Text.Trim(), System.Globalization.NumberStyles.Float))
                {
                    _TargetChangeFundJPEmployee = Convert.ToDouble(txtJPEmployeeChangeFund.Text);
                }
                if (txtJPEmployerChangeFund != null && !string.IsNullOrEmpty(txtJPEmployerChangeFund.Text) &&
                    library.isNumeric(txtJPEmployerChangeFund.Text.Trim(), System.Globalization.NumberStyles.Float))
                {
                    _TargetChangeFundJPEmployer = Convert.ToDouble(txtJPEmployerChangeFund.Text);
                }
            }

            // RunObj is created on first use and reused afterwards. OpenDB must run before the
            // lookup here and before the audit rows, which are written on RunObj.DB's connection
            // and transaction.
            if (RunObj == null)
            {
                RunObj = new PayrollRunAdapter();
            }
            RunObj.OpenDB();
            // The extra clause limits the employee query to the current employee. Single quotes
            // are doubled so the value stays inside the SQL literal, e.g. O'Neil becomes O''Neil,
            // and a null EMPCODE becomes an empty string.
            RunObj.GetEmployeeTableLimited(XQUERY + UQUERY, " AND EMPLOYEE.EMP_NO='" + (EMPCODE ?? "").Replace("'", "''") + "' ", ref dt);

            // Each code is trimmed and falls back to "" when no row came back or the column is
            // empty. These codes go straight into InsertChangeFund.
            if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["DEPARTMENT_CODE"] != null && !String.IsNullOrEmpty(dt.Rows[0]["DEPARTMENT_CODE"].ToString()))
                _deptCode = dt.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
            else
                _deptCode = "";

            if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["COST_CENTRE_CODE"] != null && !String.IsNullOrEmpty(dt.Rows[0]["COST_CENTRE_CODE"].ToString()))
                _costCode = dt.Rows[0]["COST_CENTRE_CODE"].ToString().Trim();
            else
                _costCode = "";

            if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["CATEGORY_CODE"] != null && !String.IsNullOrEmpty(dt.Rows[0]["CATEGORY_CODE"].ToString()))
                _categoryCode = dt.Rows[0]["CATEGORY_CODE"].ToString().Trim();
            else
                _categoryCode = "";

            if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["COMPANYCODE"] != null && !String.IsNullOrEmpty(dt.Rows[0]["COMPANYCODE"].ToString()))
                _companyCode = dt.Rows[0]["COMPANYCODE"].ToString().Trim();
            else
                _companyCode = "";

            // BATCH_GROUP is filled from the employee row only when the page does not already hold
            // one.
            if (String.IsNullOrEmpty(this.BATCH_GROUP))
            {
                this.BATCH_GROUP = dt.Rows[0]["BATCH_GROUP"].ToString().Trim();
            }


            if (dt != null && dt.Rows.Count > 0 && dt.Rows[0]["EMPLOYER_CPF_REF"] != null && !String.IsNullOrEmpty(dt.Rows[0]["EMPLOYER_CPF_REF"].ToString()))
                _employerCpfRef = dt.Rows[0]["EMPLOYER_CPF_REF"].ToString().Trim();
            else
                _employerCpfRef = "";



            // Both values stay 0 unless the session is in multi-currency mode, so single-currency
            // saves pass a currency unit of 0.
            double curr_rate = 0;
            double curr_cunit = 0;

            // Opens the page's CONNECTIONS and TRANSACTIONS, which the _PAYPARA1 and _EXRATE
            // objects below use. EndConnection closes them once the currency values are known.
            this.NewConnection(false);

            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                _PAYPARA1 payparaobj = new _PAYPARA1(CONNECTIONS, TRANSACTIONS);
                // Refreshes LOCAL_CURR_CODE from the company profile parameters. If no row is
                // found, the value already on the page is kept.
                if (payparaobj.LoadByKey(EPayrollSession.sCompanyProfileCode))
                {
                    this.LOCAL_CURR_CODE = payparaobj.LOCAL_CURR_CODE;
                }
                payparaobj = null;

                _EXRATE tblEX = new _EXRATE(CONNECTIONS, TRANSACTIONS);
                // The rate is looked up by local currency, foreign currency and period. If there
                // is no matching row, the rate is 0.
                if (tblEX.LoadByKey(LOCAL_CURR_CODE, this.FCURR_CODE, this.PERIOD))
                {
                    tblEX.Rewind();
                    curr_rate = tblEX.EX_RATE;
                }
                else
                {
                    curr_rate = 0;
                }
                tblEX = null;

                // Worked cases: when the foreign and local codes match, the unit is 1. When they
                // differ and the stored rate is 1.35, the unit is 1.35. When either code is blank,
                // the unit is 0.
                if (FCURR_CODE.Trim() != String.Empty && LOCAL_CURR_CODE.Trim() != String.Empty)
                {

                    if (String.IsNullOrEmpty(FCURR_CODE))
                    {
                        curr_cunit = 1;
                    }
                    else if (LOCAL_CURR_CODE.Trim() == FCURR_CODE.Trim())
                    {
                        curr_cunit = 1;
                    }
                    else
                    {
                        curr_cunit = curr_rate;
                    }
                }
                else
                {
                    curr_cunit = 0;
                }
            }

            this.EndConnection();



            // The Indonesian overload also takes the four JKN/JP target amounts. Other countries
            // use the shorter overload without them.
            if (_sCountry == "INDONESIA")
            {
                RunObj.InsertChangeFund(PERIOD, CYCLE, EMPCODE, _deptCode, _costCode, _categoryCode, _companyCode, BATCH_GROUP, TRIALMODE.ToString(), _TXT_SDF, _TXT_FWL, _TXT_CPF_EE, _TXT_CPF_ER,
                    _employerCpfRef, _TargetChangeFundJKNEmployee, _TargetChangeFundJKNEmployer, _TargetChangeFundJPEmployee, _TargetChangeFundJPEmployer,
                    this.FCURR_CODE, this.LOCAL_CURR_CODE, curr_cunit);
            }
            else
            {
                RunObj.InsertChangeFund(PERIOD, CYCLE, EMPCODE, _deptCode, _costCode, _categoryCode, _companyCode, BATCH_GROUP, TRIALMODE.ToString(), _TXT_SDF, _TXT_FWL, _TXT_CPF_EE, _TXT_CPF_ER,
                    _employerCpfRef,
                    this.FCURR_CODE, this.LOCAL_CURR_CODE, curr_cunit);
            }
            #region AuditTrail
            String COLUMN_CPF_EE;
            String COLUMN_CPF_ER;
            String COLUMN_FWL;
            String COLUMN_SDF;

            // The audit column names default to the CPF/FWL/SDF columns. For Indonesia, the same
            // four input slots are recorded under the Indonesian column names instead.
            COLUMN_CPF_EE = "FIXED_CPF_EE";
            COLUMN_CPF_ER = "FIXED_CPF_ER";
            COLUMN_FWL = "FIXED_FWL";
            COLUMN_SDF = "FIXED_SDF";

            if(_sCountry == "INDONESIA")
            {
                COLUMN_CPF_EE = "FIXED_JST_EE";
                COLUMN_CPF_ER = "FIXED_JST_ER";
                COLUMN_FWL = "JST";
                COLUMN_SDF = "FUNCTION";
            }

            // Original values come from hidden fields filled when the popup was opened, and an
            // empty field counts as 0. They are stored in page fields and written back to hidden
            // fields at the end of this method.
            _ORIGINAL_CPFER = hfChagneFundCpfER.Value != String.Empty ? Convert.ToDouble(hfChagneFundCpfER.Value) : 0;
            _ORIGINAL_CPFEE = hfChangeFundCpfEE.Value != String.Empty ? Convert.ToDouble(hfChangeFundCpfEE.Value) : 0;
            _ORIGINAL_FWL = hfChangeFundFWL.Value != String.Empty ? Convert.ToDouble(hfChangeFundFWL.Value) : 0;
            _ORIGINAL_SDF = hfChangeFundSDF.Value != String.Empty ? Convert.ToDouble(hfChangeFundSDF.Value) : 0;

            if (_sCountry == "INDONESIA")
            {
                _ORI_JKN_EE = hfJKNEmployeeChangeFund.Value != String.Empty ? Convert.ToDouble(hfJKNEmployeeChangeFund.Value) : 0;
                _ORI_JKN_ER = hfJKNEmployerChangeFund.Value != String.Empty ? Convert.ToDouble(hfJKNEmployerChangeFund.Value) : 0;
                _ORI_JP_EE = hfJPEmployeeChnageFund.Value != String.Empty ? Convert.ToDouble(hfJPEmployeeChnageFund.Value) : 0;
                _ORI_JP_ER = hfJPEmployerChangeFund.Value != String.Empty ? Convert.ToDouble(hfJPEmployerChangeFund.Value) : 0;
            }

            // An audit row is written only when the new amount is non-zero and differs from the
            // original. Example: original 100 and new 120 logs 100 -> 120. A new value of 0 logs
            // nothing, even if the original was 100.
            if (_TXT_CPF_EE != 0 && _TXT_CPF_EE != _ORIGINAL_CPFEE)
            {
                auditmain = new AUDIT(RunObj.DB.CONNECTIONS, RunObj.DB.TRANSACTIONS);
                auditmain.Generate("P_HTRX", COLUMN_CPF_EE, _ORIGINAL_CPFEE.ToString(), _TXT_CPF_EE.ToString(), this.UserID, DateTime.Now, EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);
                auditmain = null;
            }

            if (_TXT_CPF_ER != 0 && _TXT_CPF_ER != _ORIGINAL_CPFER)
            {
                auditmain = new AUDIT(RunObj.DB.CONNECTIONS, RunObj.DB.TRANSACTIONS);
                auditmain.Generate("P_HTRX", COLUMN_CPF_ER, _ORIGINAL_CPFER.ToString(), _TXT_CPF_ER.ToString(), this.UserID, DateTime.Now, EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);
                auditmain = null;
            }

            if (_TXT_FWL != 0 && _TXT_FWL != _ORIGINAL_FWL)
            {
                auditmain = new AUDIT(RunObj.DB.CONNECTIONS, RunObj.DB.TRANSACTIONS);
                auditmain.Generate("P_HTRX", COLUMN_FWL, _ORIGINAL_FWL.ToString(), _TXT_FWL.ToString(), this.UserID, DateTime.Now, EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);
                auditmain = null;
            }

            if (_TXT_SDF != 0 && _TXT_SDF != _ORIGINAL_SDF)
            {
                auditmain = new AUDIT(RunObj.DB.CONNECTIONS, RunObj.DB.TRANSACTIONS);
                auditmain.Generate("P_HTRX", COLUMN_SDF, _ORIGINAL_SDF.ToString(), _TXT_SDF.ToString(), this.UserID, DateTime.Now, EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);
                auditmain = null;
            }
            // The JKN/JP amounts follow the same non-zero-and-different rule, compared with
            // ORI_JKN_EE, ORI_JKN_ER, ORI_JP_EE and ORI_JP_ER under fixed column names.
            if (_sCountry == "INDONESIA")
            {
                if (_TargetChangeFundJKNEmployee != 0 && _TargetChangeFundJKNEmployee != ORI_JKN_EE)
                {
                    auditmain = new AUDIT(RunObj.DB.CONNECTIONS, RunObj.DB.TRANSACTIONS);
                    auditmain.Generate("P_HTRX", "FIXED_JKNEE", ORI_JKN_EE.ToString(), _TargetChangeFundJKNEmployee.ToString(), this.UserID, DateTime.Now, EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);
                    auditmain = null;
                }
                if (_TargetChangeFundJKNEmployer != 0 && _TargetChangeFundJKNEmployer != ORI_JKN_ER)
                {
                    auditmain = new AUDIT(RunObj.DB.CONNECTIONS, RunObj.DB.TRANSACTIONS);
                    auditmain.Generate("P_HTRX", "FIXED_JKNER", ORI_JKN_ER.ToString(), _TargetChangeFundJKNEmployer.ToString(), this.UserID, DateTime.Now, EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);
                    auditmain = null;
                }
                if (_TargetChangeFundJPEmployee != 0 && _TargetChangeFundJPEmployee != ORI_JP_EE)
                {
                    auditmain = new AUDIT(RunObj.DB.CONNECTIONS, RunObj.DB.TRANSACTIONS);
                    auditmain.Generate("P_HTRX", "FIXED_JPEE", ORI_JP_EE.ToString(), _TargetChangeFundJPEmployee.ToString(), this.UserID, DateTime.Now, EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);
                    auditmain = null;
                }
                if (_TargetChangeFundJPEmployer != 0 && _TargetChangeFundJPEmployer != ORI_JP_ER)
                {
                    auditmain = new AUDIT(RunObj.DB.CONNECTIONS, RunObj.DB.TRANSACTIONS);
                    auditmain.Generate("P_HTRX", "FIXED_JPER", ORI_JP_ER.ToString(), _TargetChangeFundJPEmployer.ToString(), this.UserID, DateTime.Now, EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD, CYCLE);
                    auditmain = null;
                }
            }
            #endregion

            // Closes RunObj's database after the insert and the audit rows. The recompute below
            // runs on the payroll engine's own connection.
            RunObj.CloseDB();

            // Only Singapore and Indonesia trigger a recompute here. For any other country the
            // amounts are saved but nothing is recalculated in this handler.
            if (_sCountry == "SINGAPORE")
            {
                this.ChangeFundSingapore();
            }
            if (_sCountry == "INDONESIA")
            {
                this.ChangeFundIndonesia();
            }
            btnNewAllow.Enabled = true;

            // Copies the original values into the hfOriginalValue fields. For Indonesia, the
            // JKN/JP hidden fields are rewritten from the ORI_* values.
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
        /// Recomputes the current employee with PAYROLL_MAIN for this period and cycle. SET_FUNDS
        /// is on and basic reload and recalc are off, so the engine can take up the saved fund
        /// amounts. The cycle and trial mode pick the calculation path, the pass may repeat once,
        /// and then the page refreshes through the engine's connection.
        /// </summary>
        protected void ChangeFundSingapore()
        {
            PAYROLL_MAIN PayrollMainObj = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            PayrollMainObj.ISENCRYPT = EPayrollSession.IsEncrypt;
            PayrollMainObj.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            PayrollMainObj.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            PayrollMainObj.RELOADBASIC = false;
            PayrollMainObj.RECALC = false;
            PayrollMainObj.IS_PROCESS = false;
            // CTYPE is "CASUAL" when the casual-labour flag is "1", otherwise empty. The bonus and
            // special branches below overwrite it.
            PayrollMainObj.CTYPE = (EPayrollSession.CasualLabourSystem == "1") ? "CASUAL" : "";

            // TRIAL_RUN stays false here. Bonus trial mode is passed to the engine only through
            // CTYPE "BONUSTRIAL" below.
            PayrollMainObj.TRIAL_RUN = false;
            PayrollMainObj.BATCH_GROUP = txtBatch.Text;
            // The country comes from the session token and falls back to "SINGAPORE" when blank.
            PayrollMainObj.COUNTRY = !String.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).Country) ? ((EPayrollToken)Session["EPayrollToken"]).Country : "SINGAPORE";
            PayrollMainObj.SET_FUNDS = true;
            PayrollMainObj.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
            PayrollMainObj.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
            // CYCLE is trimmed before comparing, so "B " counts as "B". A "B" cycle with TRIALMODE
            // 'T' runs ProcessBonus as BONUSTRIAL, "B" otherwise runs as BONUS, "S" runs Process
            // as SPECIAL, and any other cycle runs Process with the CTYPE set above.
            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                PayrollMainObj.CTYPE = "BONUSTRIAL";
                PayrollMainObj.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                PayrollMainObj.CTYPE = "BONUS";
                PayrollMainObj.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                PayrollMainObj.CTYPE = "SPECIAL";
                PayrollMainObj.Process(EMPCODE);
            }
            else
            {
                PayrollMainObj.Process(EMPCODE);
            }

            // If the first pass leaves SCRIPT_RUN true, the same cycle dispatch runs a second time
            // with identical settings.
            if (PayrollMainObj.SCRIPT_RUN == true)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {
                    PayrollMainObj.CTYPE = "BONUSTRIAL";
                    PayrollMainObj.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    PayrollMainObj.CTYPE = "BONUS";
                    PayrollMainObj.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    PayrollMainObj.CTYPE = "SPECIAL";
                    PayrollMainObj.Process(EMPCODE);
                }
                else
                {
                    PayrollMainObj.Process(EMPCODE);
                }
            }


            // The page takes over the engine's connection and transaction before RefreshDisplay so
            // the display reads through them. The engine's connection is closed only after the
            // refresh.
            this.CONNECTIONS = PayrollMainObj.CONNECTIONS;
            this.TRANSACTIONS = PayrollMainObj.TRANSACTIONS;
            Session["bRowEditing"] = false;
            this.RefreshDisplay();
            PayrollMainObj.CONNECTIONS.Close();
            PayrollMainObj = null;
        }
        /// <summary>
        /// Same recompute flow as ChangeFundSingapore but with INDO_MAIN. It also passes the login
        /// user and the NPL hourly-rate flag, and chkComputeInco decides whether IsRecalcuateInco
        /// is set. CTYPE starts empty with no casual variant.
        /// </summary>
        protected void ChangeFundIndonesia()
        {
            INDO_MAIN PayrollMainObj = new INDO_MAIN(this.PERIOD, this.CYCLE, _sDBName, _sUser, _sUserId, _sServer);
            PayrollMainObj.ISENCRYPT = EPayrollSession.IsEncrypt;
            PayrollMainObj.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            PayrollMainObj.LOGIN_USER = this.UserID;
            PayrollMainObj.RELOADBASIC = false;
            PayrollMainObj.RECALC = false;
            PayrollMainObj.CTYPE = "";
            PayrollMainObj.TRIAL_RUN = false;
            PayrollMainObj.BATCH_GROUP = txtBatch.Text;
            // The country comes from the session token, falling back to "SINGAPORE" when it is
            // blank.
            PayrollMainObj.COUNTRY = !String.IsNullOrEmpty(((EPayrollToken)Session["EPayrollToken"]).Country) ? ((EPayrollToken)Session["EPayrollToken"]).Country : "SINGAPORE";
            PayrollMainObj.SET_FUNDS = true;
            PayrollMainObj.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
            PayrollMainObj.IS_PROCESS = false;
            // Taken from the checkbox state at the moment of saving.
            PayrollMainObj.IsRecalcuateInco = chkComputeInco.Checked;
            
            // Same dispatch as the Singapore path: bonus trial, bonus, special, or a regular
            // Process call, chosen by the trimmed CYCLE and TRIALMODE.
            if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
            {
                PayrollMainObj.CTYPE = "BONUSTRIAL";
                PayrollMainObj.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                PayrollMainObj.CTYPE = "BONUS";
                PayrollMainObj.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                PayrollMainObj.CTYPE = "SPECIAL";
                PayrollMainObj.Process(EMPCODE);
            }
            else
            {
                PayrollMainObj.Process(EMPCODE);
            }

            // A second pass with the same dispatch runs when the engine reports SCRIPT_RUN after
            // the first.
            if (PayrollMainObj.SCRIPT_RUN == true)
            {
                if (CYCLE.Trim() == "B" && TRIALMODE == 'T')
                {
                    PayrollMainObj.CTYPE = "BONUSTRIAL";
                    PayrollMainObj.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    PayrollMainObj.CTYPE = "BONUS";
                    PayrollMainObj.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    PayrollMainObj.CTYPE = "SPECIAL";
                    PayrollMainObj.Process(EMPCODE);
                }
                else
                {
                    PayrollMainObj.Process(EMPCODE);
                }
            }

            // The page adopts the engine's connection and transaction for RefreshDisplay, and the
            // engine's connection is closed afterwards, in that order.
            this.CONNECTIONS = PayrollMainObj.CONNECTIONS;
            this.TRANSACTIONS = PayrollMainObj.TRANSACTIONS;
            Session["bRowEditing"] = false;
            this.RefreshDisplay();
            PayrollMainObj.CONNECTIONS.Close();
            PayrollMainObj = null;
        }
    }
}
