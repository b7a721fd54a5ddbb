/*
 * Saves fund amounts entered in the change-fund popup for one employee's period and cycle, writes
 * an audit entry for each changed amount, then reruns that employee's payroll so the page shows
 * the new figures. The save handler parses the popup's text boxes and reads the employee's
 * department, cost centre, category, company, batch group and employer reference from a limited
 * employee query. It works out a currency rate when multi-currency is on and passes everything to
 * RunObj.InsertChangeFund between RunObj.OpenDB and CloseDB. It then hands off to the Indonesian
 * or Singapore payroll engine for the same employee, choosing Process or ProcessBonus from CYCLE
 * and TRIALMODE. The two recalculate methods drive the same engines with RECALC set and keep the
 * engine's temporary result tables in the page's dtResults fields instead of refreshing the
 * display.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Web.SessionState;
using System.Data.OleDb;
using System.Data.Common;
using Lorrerex.eSolution.ePayroll.Core;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.ePayroll.Adapter;
using Lorrerex.eSolution.ePayroll.Adapters;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollCore.Connection;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Core;
using Lorrerex.Solution.Shared.Commands;

namespace Lorrerex.eSolution.ePayroll.Payroll
{
    public partial class paydetailspecial : EPayrollBasePage, System.Web.UI.ICallbackEventHandler
    {
        /// <summary>
        /// Runs when the change-fund popup is confirmed. The order matters: the fund row is
        /// inserted and audited while RunObj's database is open, that database is closed, and only
        /// then is the country payroll engine run for the employee. The hidden fields written at
        /// the end are read back as the JKN and JP baselines on the next save.
        /// </summary>
        protected void btnChangeFundSave_Click(object sender, EventArgs e)
        {
            this.ModalPopupChangeFund.Hide();

            // Employee attributes default to empty strings and every amount to 0, so a field that
            // cannot be read or parsed reaches InsertChangeFund as empty or zero.
            string sDept = string.Empty;
            string sCostCentre = string.Empty;
            string sCategoryCode = string.Empty;
            string sCOMPANY = string.Empty;
            string sERCPF = string.Empty;
            double dCPFEE = 0;
            double dCPFER = 0;
            double dFWL = 0;
            double dSDF = 0;
            double dJKN_EE = 0;
            double dJKN_ER = 0;
            double dJP_EE = 0;
            double dJP_ER = 0;

            // Each amount is taken only when its text box exists, is non-empty and passes
            // library.isNumeric on the trimmed text with NumberStyles.Float; otherwise it stays 0.
            // For example "12.5" gives 12.5, while "abc" or a blank box gives 0, which also
            // suppresses the audit entry for that amount further down.
            Library library = new Library();
            if (this.txtChangeFundCPFEE != null && !string.IsNullOrEmpty(this.txtChangeFundCPFEE.Text) && library.isNumeric(this.txtChangeFundCPFEE.Text.Trim(), System.Globalization.NumberStyles.Float))
            {
                dCPFEE = Convert.ToDouble(this.txtChangeFundCPFEE.Text);
            }
            if (this.txtChangeFundCPFER != null && !string.IsNullOrEmpty(this.txtChangeFundCPFER.Text) && library.isNumeric(this.txtChangeFundCPFER.Text.Trim(), System.Globalization.NumberStyles.Float))
            {
                dCPFER = Convert.ToDouble(this.txtChangeFundCPFER.Text);
            }
            if (this.txtChangeFundFWL != null && !string.IsNullOrEmpty(this.txtChangeFundFWL.Text) && library.isNumeric(this.txtChangeFundFWL.Text.Trim(), System.Globalization.NumberStyles.Float))
            {
                dFWL = Convert.ToDouble(this.txtChangeFundFWL.Text);
            }
            if (this.txtChangeFundSDF != null && !string.IsNullOrEmpty(this.txtChangeFundSDF.Text) && library.isNumeric(this.txtChangeFundSDF.Text.Trim(), System.Globalization.NumberStyles.Float))
            {
                dSDF = Convert.ToDouble(this.txtChangeFundSDF.Text);
            }
            // The JKN and JP amounts are read only for INDONESIA. For other countries they stay 0
            // and are never passed, because the other InsertChangeFund call has no such arguments.
            if (this._sCountry == "INDONESIA")
            {
                if (this.txtJKNEmployeeChangeFund != null && !string.IsNullOrEmpty(this.txtJKNEmployeeChangeFund.Text) && library.isNumeric(this.txtJKNEmployeeChangeFund.Text.Trim(), System.Globalization.NumberStyles.Float))
                {
                    dJKN_EE = Convert.ToDouble(this.txtJKNEmployeeChangeFund.Text);
                }
                if (this.txtJKNEmployerChangeFund != null && !string.IsNullOrEmpty(this.txtJKNEmployerChangeFund.Text) && library.isNumeric(this.txtJKNEmployerChangeFund.Text.Trim(), System.Globalization.NumberStyles.Float))
                {
                    dJKN_ER = Convert.ToDouble(this.txtJKNEmployerChangeFund.Text);
                }
                if (this.txtJPEmployeeChangeFund != null && !string.IsNullOrEmpty(this.txtJPEmployeeChangeFund.Text) && library.isNumeric(this.txtJPEmployeeChangeFund.Text.Trim(), System.Globalization.NumberStyles.Float))
                {
                    dJP_EE = Convert.ToDouble(this.txtJPEmployeeChangeFund.Text);
                }
                if (this.txtJPEmployerChangeFund != null && !string.IsNullOrEmpty(this.txtJPEmployerChangeFund.Text) && library.isNumeric(this.txtJPEmployerChangeFund.Text.Trim(), System.Globalization.NumberStyles.Float))
                {
                    dJP_ER = Convert.ToDouble(this.txtJPEmployerChangeFund.Text);
                }
            }

            // RunObj is created on first use and kept on the page. OpenDB must run before the
            // employee lookup, the insert and the audit writes, all of which use RunObj's database
            // until CloseDB below.
            if ((object)this.RunObj == null)
            {
                RunObj = new PayrollRunAdapter();
            }
            this.RunObj.OpenDB();

            DataTable dtB = new DataTable();
            // Narrows the page's XQUERY and UQUERY filters to the one employee. Single quotes in
            // EMPCODE are doubled so the value stays inside the SQL literal, e.g. O'HARA becomes
            // O''HARA, and a null EMPCODE becomes an empty code.
            RunObj.GetEmployeeTableLimited((this.XQUERY + this.UQUERY), " AND EMPLOYEE.EMP_NO='" + (this.EMPCODE ?? string.Empty).Replace("'", "''") + "' ", ref dtB);
            // Only the first returned row is used. A missing table, no rows or an empty column
            // value each leave the field as an empty string; non-empty values are trimmed.
            if (dtB != null && dtB.Rows.Count > 0 && dtB.Rows[0]["DEPARTMENT_CODE"] != null && !string.IsNullOrEmpty(dtB.Rows[0]["DEPARTMENT_CODE"].ToString()))
            {
                sDept = dtB.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
            }
            else
            {
                sDept = "";
            }
            if (dtB != null && dtB.Rows.Count > 0 && dtB.Rows[0]["COST_CENTRE_CODE"] != null && !string.IsNullOrEmpty(dtB.Rows[0]["COST_CENTRE_CODE"].ToString()))
            {
                sCostCentre = dtB.Rows[0]["COST_CENTRE_CODE"].ToString().Trim();
            }
            else
            {
                sCostCentre = "";
            }
            if (dtB != null && dtB.Rows.Count > 0 && dtB.Rows[0]["CATEGORY_CODE"] != null && !string.IsNullOrEmpty(dtB.Rows[0]["CATEGORY_CODE"].ToString()))
            {
                sCategoryCode = dtB.Rows[0]["CATEGORY_CODE"].ToString().Trim();
            }
            else
            {
                sCategoryCode = "";
            }
            if (dtB != null && dtB.Rows.Count > 0 && dtB.Rows[0]["COMPANYCODE"] != null && !string.IsNullOrEmpty(dtB.Rows[0]["COMPANYCODE"].ToString()))
            {
                sCOMPANY = dtB.Rows[0]["COMPANYCODE"].ToString().Trim();
            }
            else
            {
                sCOMPANY = "";
            }

            // BATCH_GROUP is filled from the employee row only when it is still blank, so a batch
            // group already set on the page wins over the one stored for the employee.
            if (string.IsNullOrEmpty(this.BATCH_GROUP) && dtB != null && dtB.Rows.Count > 0)
            {
                this.BATCH_GROUP = dtB.Rows[0]["BATCH_GROUP"].ToString().Trim();
            }

            if (dtB != null && dtB.Rows.Count > 0 && dtB.Rows[0]["EMPLOYER_CPF_REF"] != null && !string.IsNullOrEmpty(dtB.Rows[0]["EMPLOYER_CPF_REF"].ToString()))
            {
                sERCPF = dtB.Rows[0]["EMPLOYER_CPF_REF"].ToString().Trim();
            }
            else
            {
                sERCPF = "";
            }

            // dCalExRate2 is the rate sent with the fund row and stays 0 unless multi-currency is
            // MULTI. With MULTI it is 1 when the local and foreign currency codes match. When they
            // differ it is the loaded EX_RATE, e.g. 1.35 gives 1.35, or 0 when no rate row exists
            // for the pair and period. It is 0 when either code is blank.
            double dCalExRate = 0;
            double dCalExRate2 = 0;
            // The parameter and rate loaders are built on the page's CONNECTIONS and TRANSACTIONS,
            // bracketed by NewConnection and EndConnection; the insert below goes through RunObj's
            // database instead.
            NewConnection(false);
            if (EPayrollSession.sMultiCurrency == "MULTI")
            {
                _PAYPARA1 _PARA = new _PAYPARA1(this.CONNECTIONS, this.TRANSACTIONS);
                // LOCAL_CURR_CODE is overwritten only when the company profile's parameters load;
                // otherwise the page's existing value is kept for both the rate lookup and the
                // insert.
                if (_PARA.LoadByKey(EPayrollSession.sCompanyProfileCode))
                {
                    this.LOCAL_CURR_CODE = _PARA.LOCAL_CURR_CODE;
                }
                _PARA = null;
                _EXRATE _EXRATE = new _EXRATE(this.CONNECTIONS, this.TRANSACTIONS);
                // The rate is keyed by local currency, foreign currency and PERIOD; Rewind is
                // called before EX_RATE is read from the loaded result.
                if (_EXRATE.LoadByKey(this.LOCAL_CURR_CODE, this.FCURR_CODE, this.PERIOD))
                {
                    _EXRATE.Rewind();
                    dCalExRate = _EXRATE.EX_RATE;
                }
                else
                {
                    dCalExRate = 0;
                }
                _EXRATE = null;
                if (this.FCURR_CODE.Trim() != string.Empty && this.LOCAL_CURR_CODE.Trim() != string.Empty)
                {
                    if (string.IsNullOrEmpty(this.FCURR_CODE))
                    {
                        dCalExRate2 = 1;
                    }
                    else
                    {
                        if (this.LOCAL_CURR_CODE.Trim() == this.FCURR_CODE.Trim())
                        {
                            dCalExRate2 = 1;
                        }
                        else
                        {
                            dCalExRate2 = dCalExRate;
                        }
                    }
                }
                else
                {
                    dCalExRate2 = 0;
                }
            }
            EndConnection();

            // Both calls pass the same period, cycle, employee, organisation fields, trial flag
            // (TRIALMODE as a string) and four main amounts; the Indonesian call adds the four JKN
            // and JP amounts before the currency arguments.
            if (this._sCountry == "INDONESIA")
            {
                this.RunObj.InsertChangeFund(PERIOD, CYCLE, EMPCODE,
                                            sDept, sCostCentre, sCategoryCode, sCOMPANY, BATCH_GROUP,
                                            this.TRIALMODE.ToString(), dSDF, dFWL, dCPFEE, dCPFER, sERCPF,
                                            dJKN_EE, dJKN_ER, dJP_EE, dJP_ER,
                                            FCURR_CODE, LOCAL_CURR_CODE, dCalExRate2
                                            );
            }
            else
            {
                this.RunObj.InsertChangeFund(PERIOD, CYCLE, EMPCODE,
                                            sDept, sCostCentre, sCategoryCode, sCOMPANY, BATCH_GROUP,
                                            this.TRIALMODE.ToString(), dSDF, dFWL, dCPFEE, dCPFER, sERCPF,
                                            FCURR_CODE, LOCAL_CURR_CODE, dCalExRate2
                                            );
            }
            // Audit field names depend on country. For INDONESIA the employee and employer amounts
            // are logged as FIXED_JST_EE and FIXED_JST_ER, while the FWL and SDF amounts are
            // logged under JST and FUNCTION.
            string sFIXED_EE = "FIXED_CPF_EE";
            string sFIXED_ER = "FIXED_CPF_ER";
            string sFIXED_FWL = "FIXED_FWL";
            string sFIXED_SDF = "FIXED_SDF";

            if (this._sCountry == "INDONESIA")
            {
                sFIXED_EE = "FIXED_JST_EE";
                sFIXED_ER = "FIXED_JST_ER";
                sFIXED_FWL = "JST";
                sFIXED_SDF = "FUNCTION";
            }

            if (this._sCountry == "INDONESIA")
            {
                // The baselines come back from hidden fields written at the end of the previous
                // save, and an empty field gives 0. They are set before any audit check runs.
                this._ORI_JKN_EE = (this.hfJKNEmployeeChangeFund.Value != string.Empty) ? Convert.ToDouble(this.hfJKNEmployeeChangeFund.Value) : 0;
                this._ORI_JKN_ER = (this.hfJKNEmployerChangeFund.Value != string.Empty) ? Convert.ToDouble(this.hfJKNEmployerChangeFund.Value) : 0;
                this._ORI_JP_EE = (this.hfJPEmployeeChnageFund.Value != string.Empty) ? Convert.ToDouble(this.hfJPEmployeeChnageFund.Value) : 0;
                this._ORI_JP_ER = (this.hfJPEmployerChangeFund.Value != string.Empty) ? Convert.ToDouble(this.hfJPEmployerChangeFund.Value) : 0;
            }
            //AUDIT update old and new cpfee
            if (dCPFEE != 0 && dCPFEE != this._ORIGINAL_CPFEE)
            {
                // An audit row is written only when the new amount is non-zero and differs from
                // the stored original. For example, original 120 and new 150 logs old "120" and
                // new "150". A new value of 120 or 0 logs nothing, so setting an amount to zero is
                // never audited. Each AUDIT uses RunObj's connection and transaction, which is why
                // these writes sit before CloseDB.
                auditmain = new AUDIT(this.RunObj.DB.CONNECTIONS, this.RunObj.DB.TRANSACTIONS);
                auditmain.Generate("P_HTRX", sFIXED_EE, this._ORIGINAL_CPFEE.ToString(), dCPFEE.ToString(), UserID, DateTime.Now,
                                    EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD,
                                    CYCLE);
                auditmain = null;
            }
            //AUDIT update old and new cpfer
            if (dCPFER != 0 && dCPFER != this._ORIGINAL_CPFER)
            {
                auditmain = new AUDIT(this.RunObj.DB.CONNECTIONS, this.RunObj.DB.TRANSACTIONS);
                auditmain.Generate("P_HTRX", sFIXED_ER, this._ORIGINAL_CPFER.ToString(), dCPFER.ToString(), UserID, DateTime.Now,
                                    EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD,
                                    CYCLE);
                auditmain = null;
            }
            //AUDIT update old and new dFWL
            if (dFWL != 0 && dFWL != this._ORIGINAL_FWL)
            {
                auditmain = new AUDIT(this.RunObj.DB.CONNECTIONS, this.RunObj.DB.TRANSACTIONS);
                auditmain.Generate("P_HTRX", sFIXED_FWL, this._ORIGINAL_FWL.ToString(), dFWL.ToString(), UserID, DateTime.Now,
                                    EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD,
                                    CYCLE);
                auditmain = null;
            }
            //AUDIT update old and new dSDF
            if (dSDF != 0 && dSDF != this._ORIGINAL_SDF)
            {
                auditmain = new AUDIT(this.RunObj.DB.CONNECTIONS, this.RunObj.DB.TRANSACTIONS);
                auditmain.Generate("P_HTRX", sFIXED_SDF, this._ORIGINAL_SDF.ToString(), dSDF.ToString(), UserID, DateTime.Now,
                                    EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD,
                                    CYCLE);
                auditmain = null;
            }

            // The four JKN and JP audits use fixed field names whatever labels were chosen above,
            // and follow the same non-zero-and-changed rule.
            if (this._sCountry == "INDONESIA")
            {
                //AUDIT update old and new JKNEE
                if (dJKN_EE != 0 && dJKN_EE != this.ORI_JKN_EE)
                {
                    auditmain = new AUDIT(this.RunObj.DB.CONNECTIONS, this.RunObj.DB.TRANSACTIONS);
                    auditmain.Generate("P_HTRX", "FIXED_JKNEE", this.ORI_JKN_EE.ToString(), dJKN_EE.ToString(), UserID, DateTime.Now,
                                        EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD,
                                        CYCLE);
                    auditmain = null;
                }
                //AUDIT update old and new JKNER
                if (dJKN_ER != 0 && dJKN_ER != this.ORI_JKN_ER)
                {
                    auditmain = new AUDIT(this.RunObj.DB.CONNECTIONS, this.RunObj.DB.TRANSACTIONS);
                    auditmain.Generate("P_HTRX", "FIXED_JKNER", this.ORI_JKN_ER.ToString(), dJKN_ER.ToString(), UserID, DateTime.Now,
                                        EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD,
                                        CYCLE);
                    auditmain = null;
                }
                //AUDIT update old and new JPEE
                if (dJP_EE != 0 && dJP_EE != this.ORI_JP_EE)
                {
                    auditmain = new AUDIT(this.RunObj.DB.CONNECTIONS, this.RunObj.DB.TRANSACTIONS);
                    auditmain.Generate("P_HTRX", "FIXED_JPEE", this.ORI_JP_EE.ToString(), dJP_EE.ToString(), UserID, DateTime.Now,
                                        EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD,
                                        CYCLE);
                    auditmain = null;
                }
                //AUDIT update old and new JPER
                if (dJP_ER != 0 && dJP_ER != this.ORI_JP_ER)
                {
                    auditmain = new AUDIT(this.RunObj.DB.CONNECTIONS, this.RunObj.DB.TRANSACTIONS);
                    auditmain.Generate("P_HTRX", "FIXED_JPER", this.ORI_JP_ER.ToString(), dJP_ER.ToString(), UserID, DateTime.Now,
                                        EMPCODE, "UPDATE", "CHANGE FUND ON P_HTRX", "MODIFY SPECIAL UPDATE", PERIOD,
                                        CYCLE);
                    auditmain = null;
                }
            }

            // RunObj's database is closed here, after the insert and every audit and before either
            // payroll engine runs.
            this.RunObj.CloseDB();

            // Only INDONESIA and SINGAPORE rerun the employee's payroll. For any other country the
            // fund row and audits are saved, but this handler neither recalculates nor refreshes
            // the display.
            if (this._sCountry == "INDONESIA")
            {

                this.ChangeFundIndonesia();

            }
            if (this._sCountry == "SINGAPORE")
            {
                this.ChangeFundSingapore();
            }
            // The hidden fields are written from the _ORIGINAL_ and ORI_ values as they stand
            // after the rerun.
            this.hfOriginalValueER.Value = this._ORIGINAL_CPFER.ToString();
            this.hfOriginalValueEE.Value = this._ORIGINAL_CPFEE.ToString();
            this.hfOriginalValueFWL.Value = this._ORIGINAL_FWL.ToString();
            this.hfOriginalValueSDF.Value = this._ORIGINAL_SDF.ToString();
            if (this._sCountry == "INDONESIA")
            {
                this.hfJKNEmployeeChangeFund.Value = this.ORI_JKN_EE.ToString();
                this.hfJKNEmployerChangeFund.Value = this.ORI_JKN_ER.ToString();
                this.hfJPEmployeeChnageFund.Value = this.ORI_JP_EE.ToString();
                this.hfJPEmployerChangeFund.Value = this.ORI_JP_ER.ToString();
            }
            // btnNewAllow is enabled again only after the save and any rerun have finished.
            btnNewAllow.Enabled = true;
        }

        /// <summary>
        /// Reruns the Singapore payroll engine for EMPCODE with SET_FUNDS on and RELOADBASIC,
        /// RECALC, IS_PROCESS and TRIAL_RUN off, copying encryption, currency and customisation
        /// switches from the session. The engine's connection becomes the page's connection for
        /// RefreshDisplay. That same connection object is closed after the refresh.
        /// </summary>
        protected void ChangeFundSingapore()
        {

            PAYROLL_MAIN PAYROLL = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName,
                    _sUser, _sUserId, _sServer);
            PAYROLL.ISENCRYPT = EPayrollSession.IsEncrypt;
            PAYROLL.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            PAYROLL.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            PAYROLL.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            PAYROLL.RELOADBASIC = false;
            PAYROLL.RECALC = false;
            PAYROLL.IS_PROCESS = false;
            // CTYPE starts as CASUAL when the casual labour setting is "1" and empty otherwise.
            // The bonus and special branches below replace it, so CASUAL reaches the engine only
            // on the default Process path.
            if (EPayrollSession.CasualLabourSystem == "1") { PAYROLL.CTYPE = "CASUAL"; }
            else { PAYROLL.CTYPE = ""; }
            PAYROLL.TRIAL_RUN = false;
            PAYROLL.BATCH_GROUP = txtBatch.Text;
            // Country comes from the EPayrollToken in session and falls back to SINGAPORE when
            // that value is empty.
            PAYROLL.COUNTRY = !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
            PAYROLL.SET_FUNDS = true;
            PAYROLL.IS_SOLREVEL_CUSTOMIZE = EPayrollSession.Payroll_Custom_Solrevel;
            PAYROLL.SOLREVEL_CUSTOMIZE_CODE = EPayrollSession.Solrevel_Commission_Code;
            PAYROLL.WEEKLY_PAYROLL_CUSTOM = EPayrollSession.Weekly_Payroll_Custom;
            PAYROLL.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
            // Cycle B with TRIALMODE 'T' runs ProcessBonus as BONUSTRIAL, and any other B runs it
            // as BONUS. S runs Process as SPECIAL, and every other cycle runs Process with the
            // CTYPE set above. CYCLE is trimmed, so "B " counts as B.
            if (CYCLE.Trim() == "B" && this.TRIALMODE == 'T')
            {
                PAYROLL.CTYPE = "BONUSTRIAL";
                PAYROLL.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                PAYROLL.CTYPE = "BONUS";
                PAYROLL.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                PAYROLL.CTYPE = "SPECIAL";
                PAYROLL.Process(EMPCODE);
            }
            else
            {
                PAYROLL.Process(EMPCODE);
            }

            // When the engine reports SCRIPT_RUN after the first pass, the same cycle dispatch
            // runs once more. Nothing is checked after that, so there are at most two passes.
            if (PAYROLL.SCRIPT_RUN)
            {
                if (CYCLE.Trim() == "B" && this.TRIALMODE == 'T')
                {
                    PAYROLL.CTYPE = "BONUSTRIAL";
                    PAYROLL.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    PAYROLL.CTYPE = "BONUS";
                    PAYROLL.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    PAYROLL.CTYPE = "SPECIAL";
                    PAYROLL.Process(EMPCODE);
                }
                else
                {
                    PAYROLL.Process(EMPCODE);
                }
            }

            // The page takes the engine's connection and transaction, and the session's
            // bRowEditing flag is set to false, before RefreshDisplay is called.
            this.CONNECTIONS = PAYROLL.CONNECTIONS;
            this.TRANSACTIONS = PAYROLL.TRANSACTIONS;

            Session["bRowEditing"] = false;

            RefreshDisplay();

            PAYROLL.CONNECTIONS.Close();

            PAYROLL = null;
        }


        /// <summary>
        /// Reruns INDO_MAIN for EMPCODE with SET_FUNDS on. It also receives the logged-in UserID,
        /// the NPL hourly-rate session switch and the chkComputeInco state. CTYPE starts empty, so
        /// the default cycle path always runs with an empty type.
        /// </summary>
        protected void ChangeFundIndonesia()
        {

            INDO_MAIN INDOPAYROLL = new INDO_MAIN(PERIOD, CYCLE, _sDBName,
                     _sUser, _sUserId, _sServer);
            INDOPAYROLL.ISENCRYPT = EPayrollSession.IsEncrypt;
            INDOPAYROLL.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            INDOPAYROLL.LOGIN_USER = UserID;
            INDOPAYROLL.RELOADBASIC = false;
            INDOPAYROLL.RECALC = false;
            INDOPAYROLL.CTYPE = "";
            INDOPAYROLL.TRIAL_RUN = false;
            INDOPAYROLL.BATCH_GROUP = txtBatch.Text;
            INDOPAYROLL.COUNTRY = !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
            INDOPAYROLL.SET_FUNDS = true;
            INDOPAYROLL.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
            // Checked converts to 1 and unchecked to 0, so IsRecalcuateInco is the checkbox state.
            INDOPAYROLL.IsRecalcuateInco = Convert.ToInt16(this.chkComputeInco.Checked) > 0 ? true : false;

            if (CYCLE.Trim() == "B" && this.TRIALMODE == 'T')
            {
                INDOPAYROLL.CTYPE = "BONUSTRIAL";
                INDOPAYROLL.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                INDOPAYROLL.CTYPE = "BONUS";
                INDOPAYROLL.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                INDOPAYROLL.CTYPE = "SPECIAL";
                INDOPAYROLL.Process(EMPCODE);
            }
            else
            {
                INDOPAYROLL.Process(EMPCODE);
            }

            // A second pass runs on SCRIPT_RUN with the same cycle dispatch, as in the Singapore
            // rerun.
            if (INDOPAYROLL.SCRIPT_RUN)
            {
                if (CYCLE.Trim() == "B" && this.TRIALMODE == 'T')
                {
                    INDOPAYROLL.CTYPE = "BONUSTRIAL";
                    INDOPAYROLL.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    INDOPAYROLL.CTYPE = "BONUS";
                    INDOPAYROLL.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    INDOPAYROLL.CTYPE = "SPECIAL";
                    INDOPAYROLL.Process(EMPCODE);
                }
                else
                {
                    INDOPAYROLL.Process(EMPCODE);
                }
            }


            // The page uses the engine's connection for RefreshDisplay, and that connection is
            // closed only after the call returns.
            this.CONNECTIONS = INDOPAYROLL.CONNECTIONS;
            this.TRANSACTIONS = INDOPAYROLL.TRANSACTIONS;

            Session["bRowEditing"] = false;

            RefreshDisplay();

            INDOPAYROLL.CONNECTIONS.Close();

            INDOPAYROLL = null;
        }

        /// <summary>
        /// Recalculates the employee with RECALC on and SET_FUNDS left unset. Instead of refreshing
        /// the display, it closes the engine's connection and keeps the engine's six temporary
        /// result tables. Unlike the change-fund rerun, CTYPE never starts as CASUAL. Of the weekly
        /// and customisation switches, only CUSTOMIZE_COMPANY is copied.
        /// </summary>
        protected void SingaporePayrollReCalculate()
        {
            var PAYROLL = new PAYROLL_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);

            PAYROLL.RELOADBASIC = false;
            PAYROLL.RECALC = true;
            PAYROLL.CTYPE = "";
            PAYROLL.TRIAL_RUN = false;
            PAYROLL.BATCH_GROUP = txtBatch.Text;
            PAYROLL.COUNTRY = !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
            PAYROLL.ISENCRYPT = EPayrollSession.IsEncrypt;
            PAYROLL.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            PAYROLL.IsCurrencyPO = EPayrollSession.IsCurrencyPO;
            PAYROLL.CUSTOMIZE_COMPANY = EPayrollSession.Customize_Company;
            PAYROLL.IS_PROCESS = false;
            // The cycle dispatch is the same as in the change-fund rerun: BONUSTRIAL for B in
            // trial mode, BONUS for other B, SPECIAL for S, plain Process otherwise.
            if (CYCLE.Trim() == "B" && this.TRIALMODE == 'T')
            {
                PAYROLL.CTYPE = "BONUSTRIAL";
                PAYROLL.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                PAYROLL.CTYPE = "BONUS";
                PAYROLL.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                PAYROLL.CTYPE = "SPECIAL";
                PAYROLL.Process(EMPCODE);
            }
            else
            {
                PAYROLL.Process(EMPCODE);
            }

            // The result tables are read only after this optional second pass.
            if (PAYROLL.SCRIPT_RUN)
            {
                if (CYCLE.Trim() == "B" && this.TRIALMODE == 'T')
                {
                    PAYROLL.CTYPE = "BONUSTRIAL";
                    PAYROLL.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    PAYROLL.CTYPE = "BONUS";
                    PAYROLL.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    PAYROLL.CTYPE = "SPECIAL";
                    PAYROLL.Process(EMPCODE);
                }
                else
                {
                    PAYROLL.Process(EMPCODE);
                }
            }
            PAYROLL.CONNECTIONS.Close();
            // dtResults receives the main results, and the other fields receive the OT, allowance,
            // NPLABSENT, shift and restday tables. All are read from the engine after its
            // connection is closed.
            dtResults = PAYROLL.TEMP_RESULTS;
            dtResults_OT = PAYROLL.TEMP_RESULTS_OT;
            dtResults_Allowance = PAYROLL.TEMP_RESULTS_ALLOWANCE;
            dtResults_NPLABSENT = PAYROLL.TEMP_RESULTS_NPLABSENT;
            dtResults_Shift = PAYROLL.TEMP_RESULTS_SHIFT;
            dtResults_Restday = PAYROLL.TEMP_RESULTS_RESTDAY;
            PAYROLL = null;
        }

        /// <summary>
        /// Runs INDO_MAIN with RECALC on, the NPL hourly-rate switch from session and IS_PROCESS
        /// off. Unlike the change-fund rerun, it passes neither UserID nor the chkComputeInco
        /// state. It fills the same six dtResults fields as the Singapore recalculation.
        /// </summary>
        protected void IndonesiaPayrollReCalculate()
        {

            var PAYROLL = new INDO_MAIN(PERIOD, CYCLE, _sDBName, _sUser, _sUserId, _sServer);


            PAYROLL.RELOADBASIC = false;
            PAYROLL.RECALC = true;
            PAYROLL.CTYPE = "";
            PAYROLL.TRIAL_RUN = false;
            PAYROLL.BATCH_GROUP = txtBatch.Text;
            PAYROLL.COUNTRY = !string.IsNullOrEmpty(((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country) ? ((EPayrollToken)HttpContext.Current.Session["EPayrollToken"]).Country : "SINGAPORE";
            PAYROLL.ISENCRYPT = EPayrollSession.IsEncrypt;
            PAYROLL.IS_MULTI_CURRENCY = EPayrollSession.sMultiCurrency;
            PAYROLL.NPL_HOURLYRATE_FOLLOW_WORKCODEFORMUL = EPayrollSession.IsNPLHourlyRateFollowWorkCodeFormula;
            PAYROLL.IS_PROCESS = false;

            if (CYCLE.Trim() == "B" && this.TRIALMODE == 'T')
            {
                PAYROLL.CTYPE = "BONUSTRIAL";
                PAYROLL.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "B")
            {
                PAYROLL.CTYPE = "BONUS";
                PAYROLL.ProcessBonus(EMPCODE);
            }
            else if (CYCLE.Trim() == "S")
            {
                PAYROLL.CTYPE = "SPECIAL";
                PAYROLL.Process(EMPCODE);
            }
            else
            {
                PAYROLL.Process(EMPCODE);
            }

            // This is an optional second pass on SCRIPT_RUN, as in the other three engine runs.
            if (PAYROLL.SCRIPT_RUN)
            {
                if (CYCLE.Trim() == "B" && this.TRIALMODE == 'T')
                {
                    PAYROLL.CTYPE = "BONUSTRIAL";
                    PAYROLL.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "B")
                {
                    PAYROLL.CTYPE = "BONUS";
                    PAYROLL.ProcessBonus(EMPCODE);
                }
                else if (CYCLE.Trim() == "S")
                {
                    PAYROLL.CTYPE = "SPECIAL";
                    PAYROLL.Process(EMPCODE);
                }
                else
                {
                    PAYROLL.Process(EMPCODE);
                }
            }
            // The page's CONNECTIONS is not replaced here, unlike the change-fund reruns, so only
            // the engine's own connection is closed.
            PAYROLL.CONNECTIONS.Close();
            dtResults = PAYROLL.TEMP_RESULTS;
            dtResults_OT = PAYROLL.TEMP_RESULTS_OT;
            dtResults_Allowance = PAYROLL.TEMP_RESULTS_ALLOWANCE;
            dtResults_NPLABSENT = PAYROLL.TEMP_RESULTS_NPLABSENT;
            dtResults_Shift = PAYROLL.TEMP_RESULTS_SHIFT;
            dtResults_Restday = PAYROLL.TEMP_RESULTS_RESTDAY;
            PAYROLL = null;
        }
    }
}
