/*
 * Runs one employee's pay reconciliation. It first reconciles basic salary on the Basic object,
 * then copies run settings and rounded wage totals into the Cpf object, and finally generates the
 * pay transaction. The order matters: Cpf reads MODIFYBASESALARY and NACCUMNVC from Basic, so
 * Basic.ReconcileTransaction must run before Cpf is filled. Other helpers copy bonus rows from
 * trial records into final records, check whether an allowance is prorated, and delete bank
 * transaction rows. Database work uses the class's CONNECTIONS and TRANSACTIONS.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// This class will contain the required core fuctionalities of the payroll in terms of calculation and related functions
    /// </summary>
    ///
    public partial class PAYROLL_MAIN
    {
        #region Methods

        /// <summary>
        /// This method will call the payroll core transaction methodology which will reconcile each basic calculation on each paycode
        /// </summary>
        public void ReconcileTransactions(System.Data.DataRow dr)
        {
             // Runs before every other step and is the only call here that receives the input row.
             GetGlobalPayTrx_var(dr);
            
            Convert_FWL_PR_Code();

    
            GetEmployeeBasic(_RELOADBASIC);
            UpdateBasicHeaders();
          
            // BASICSTART and BASICEND bracket only the Basic steps, so the gap between them times
            // basic reconciliation alone.
            BASICSTART = DateTime.Now;
          
            // These values are set on Basic before ReconcileTransaction is called, so that call
            // sees this run's settings.
            Basic.PROFILECODE = _PROFILECODE;
            Basic.RELOADBASIC = _RELOADBASIC;
            Basic.BATCH_GROUP = _BATCH_GROUP;
            Basic.SCRIPT_RUN = _SCRIPT_RUN;
            Basic.TRIAL_RUN = _TRIAL_RUN;
            Basic.DAYS_PER_USER = DAYS_PER_USER;
            Basic.WEEKLY_PAYROLL_CUSTOM = WEEKLY_PAYROLL_CUSTOM;
            Basic.Is_Found_Basic = Is_Found_Basic;
            Basic.Is_Found_Basic_Now = Is_Found_Basic_Now;
         
            Basic.ReconcileTransaction(_CTYPE,EMPSTATUS);
            // The modified base salary is read back after the call, so it holds the value as it
            // stands once reconciled.
            MODIFYBASESALARY = Basic.MODIFYBASESALARY;
            BASICEND = DateTime.Now;
            NBONUSWAGE = 0;


            // The salary is copied only when PAY_TYPE is non-empty, its first letter is neither
            // "H" nor "D", and Basic reports a full-month increment. For example, "M" with the
            // flag set copies it, while "H" leaves Cpf.BASESALARY unchanged.
            if (!string.IsNullOrEmpty(PAY_TYPE))
            {
                if ((PAY_TYPE.Length > 0) && (PAY_TYPE.Substring(0, 1) != "H") && (PAY_TYPE.Substring(0, 1) != "D"))
                {
                    if (Basic.FULL_MONTH_INCREMENTED == true)
                    {
                        Cpf.BASESALARY = MODIFYBASESALARY;
                    }
                }
            }

            // Clears the class totals CPFORDWAGE and CPFWAGE and the Cpf work-day count before new
            // inputs are set.
            CPFORDWAGE = 0; CPFWAGE = 0; Cpf.NWORKDAY = 0;
            // Each amount is rounded to two places away from zero. For example, 1234.565 becomes
            // 1234.57 and -0.005 becomes -0.01.
            Cpf.NCPFWAGE = Math.Round(_CPFWAGE, 2, MidpointRounding.AwayFromZero);
            Cpf.NCPFAWWAGE = Math.Round(_CPFAWWAGE, 2, MidpointRounding.AwayFromZero);
            Cpf.NCPFORDWAGE = Math.Round(_CPFORDWAGE, 2, MidpointRounding.AwayFromZero);
            Cpf.NMSOWAGE = Math.Round(_NMSOWAGE, 2, MidpointRounding.AwayFromZero);
            Cpf.MODIFYBASESALARY = Math.Round(Basic.MODIFYBASESALARY, 2, MidpointRounding.AwayFromZero);
            Cpf.NACCUMNVC = Math.Round(Basic.NACCUMNVC, 2, MidpointRounding.AwayFromZero);
            // Overtime, rest day, shift allowance, no-pay leave and absence totals and frequencies
            // all start at zero on each call.
            Cpf.NTOTAL_OT = 0;
            Cpf.NTOTAL_OT_FREQ = 0; Cpf.ISENCRYPT = ISENCRYPT;
            Cpf.NTOTAL_OT_FREQ = 0; Cpf.NTOTAL_RD_REQ = 0; Cpf.NTOTAL_SHIFTALLOWANCE_FREQ = 0; Cpf.NTOTAL_NPL_FREQ = 0; Cpf.NTOTAL_ABSENT_FREQ = 0;
            Cpf.NTOTAL_RD = 0;
            Cpf.NTOTAL_SHIFTALLOWANCE = 0;
            Cpf.DAYSWORKPERMONTH = 0;
            // Copies the same batch, script, trial and profile settings that Basic received, so
            // both steps run on one configuration.
            Cpf.BATCH_GROUP = _BATCH_GROUP; Cpf.SCRIPT_RUN = _SCRIPT_RUN; Cpf.TRIAL_RUN = _TRIAL_RUN; Cpf.PROFILECODE = _PROFILECODE;
            Cpf.CODE5 = _CODE5;
            Cpf.FWL1TOFWL2 = _FWL1TOFWL2;
            Cpf.FWLCHGDATE = _FWLCHGDATE;
            Cpf.ENABLE_CFUND = _ENABLE_CFUND;
            Cpf.RELOADBASIC = _RELOADBASIC;
            Cpf.SALARYMODE = _SALARYMODE;
            Cpf.RECALC = _RECALC;
            Cpf.Is_Found_Basic = Is_Found_Basic;
            Cpf.Is_Found_Basic_Now = Is_Found_Basic_Now;
            Cpf.FULL_CASUAL_PAYROLL = FULL_CASUAL_PAYROLL;
            // Called last, once every Cpf input above has been set.
            Cpf.GeneratePayTransaction(_CTYPE);
            
        }
        #endregion

        /// <summary>
        /// Deletes the employee's _YTDEMPL rows for the class PERIOD and CYCLE. It then copies each
        /// trial ('T') _P_DTRXAW row whose PAYCODE starts with "BONU" into a final ('F') row,
        /// updating an existing one or adding a new one. Returns true when all steps finish; any
        /// exception returns false.
        /// </summary>
        public bool ConvertTrialBonus(string EMPCODE)
        {
            bool lret = false;
            try
            {

                Lorrerex.PayrollCore.DataAccess._YTDEMPL tYTDEMPL = new DataAccess._YTDEMPL(CONNECTIONS, TRANSACTIONS);

                // Each pass deletes the current row, saves the change and moves to the next row.
                if (tYTDEMPL.LoadByKey(EMPCODE, PERIOD, CYCLE))
                {
                    tYTDEMPL.Rewind();
                    for (int i = 0; tYTDEMPL.RowCount > 0; i++)
                    {
                        tYTDEMPL.ID = tYTDEMPL.ID;
                        tYTDEMPL.DeleteCurrentRow();
                        tYTDEMPL.Save();
                        tYTDEMPL.MoveNext();
                    }
                }
                tYTDEMPL = null;

                Lorrerex.PayrollCore.DataAccess._P_DTRXAW _P_DTRXAW_T = new DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
                Lorrerex.PayrollCore.DataAccess._P_DTRXAW _P_DTRXAW_F = new DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);

                if (_P_DTRXAW_T.LoadByKey(PERIOD, CYCLE, EMPCODE, 'T'))
                {
                    _P_DTRXAW_T.Rewind();
                    for (int i = 0; i < _P_DTRXAW_T.RowCount; i++)
                    {
                        // Checking the length before Substring(0, 4) avoids an out-of-range
                        // exception on short codes such as "BON".
                        if (_P_DTRXAW_T.PAYCODE.Length >= 4)
                        {
                            if (_P_DTRXAW_T.PAYCODE.Substring(0, 4) == "BONU")
                            {
                                if (_P_DTRXAW_F != null)
                                {
                                    // Empties the rows from the previous paycode so this load
                                    // holds only the current paycode's final row.
                                    if (_P_DTRXAW_F.RowCount > 0) _P_DTRXAW_F.ClearDataSet();
                                }
                                // A final row already exists for this paycode, so its fields are
                                // overwritten from the trial row and saved.
                                if (_P_DTRXAW_F.LoadByKey(PERIOD, CYCLE, EMPCODE, _P_DTRXAW_T.PAYCODE, 'F'))
                                {
                                    _P_DTRXAW_F.ID = _P_DTRXAW_F.ID;
                                    _P_DTRXAW_F.PERIOD = _P_DTRXAW_T.PERIOD;
                                    _P_DTRXAW_F.CYCLE = _P_DTRXAW_T.CYCLE;
                                    _P_DTRXAW_F.EMPCODE = _P_DTRXAW_T.EMPCODE;
                                    _P_DTRXAW_F.PAYCODE = _P_DTRXAW_T.PAYCODE;
                                    _P_DTRXAW_F.AMT_EE = _P_DTRXAW_T.AMT_EE;
                                    _P_DTRXAW_F.RATE = _P_DTRXAW_T.RATE;
                                    _P_DTRXAW_F.DESCR = _P_DTRXAW_T.DESCR;
                                    _P_DTRXAW_F.NO = _P_DTRXAW_T.NO;
                                    _P_DTRXAW_F.FREQUENCY = _P_DTRXAW_T.FREQUENCY;
                                    _P_DTRXAW_F.BATCH_GROUP = _P_DTRXAW_T.BATCH_GROUP;
                                    _P_DTRXAW_F.TRIAL_RUN = _P_DTRXAW_F.TRIAL_RUN;
                                    _P_DTRXAW_F.Save(1);
                                }
                                else
                                {
                                    // No final row exists, so a new one is added with the trial
                                    // values and TRIAL_RUN set to "F".
                                    _P_DTRXAW_F.AddNew();
                                    _P_DTRXAW_F.PERIOD = _P_DTRXAW_T.PERIOD;
                                    _P_DTRXAW_F.CYCLE = _P_DTRXAW_T.CYCLE;
                                    _P_DTRXAW_F.EMPCODE = _P_DTRXAW_T.EMPCODE;
                                    _P_DTRXAW_F.PAYCODE = _P_DTRXAW_T.PAYCODE;
                                    _P_DTRXAW_F.AMT_EE = _P_DTRXAW_T.AMT_EE;
                                    _P_DTRXAW_F.RATE = _P_DTRXAW_T.RATE;
                                    _P_DTRXAW_F.DESCR = _P_DTRXAW_T.DESCR;
                                    _P_DTRXAW_F.NO = _P_DTRXAW_T.NO;
                                    _P_DTRXAW_F.FREQUENCY = _P_DTRXAW_T.FREQUENCY;
                                    _P_DTRXAW_F.BATCH_GROUP = _P_DTRXAW_T.BATCH_GROUP;
                                    _P_DTRXAW_F.TRIAL_RUN = "F";
                                    _P_DTRXAW_F.Save(1);
                                }
                            }
                        }
                        // Advances on every row, bonus or not, so the loop visits exactly RowCount
                        // rows.
                        _P_DTRXAW_T.MoveNext();
                    }
                }

                _P_DTRXAW_T = null; _P_DTRXAW_F = null;

                // Reached only when no exception was thrown above.
                lret = true;


            }
            catch (Exception ex)
            {
                // The message is kept only in a local variable, so the caller sees just false.
                string lerr = ex.Message.ToString();
            }
            return lret;
        }



        /// <summary>
        /// Returns true only when an allowance exists for the code and year and IS_PRORATE, trimmed
        /// and upper-cased, equals "T". For example, " t " gives true, while a missing record gives
        /// false.
        /// </summary>
        public bool IsProrated(string ALLOW_CODE, string YEAR)
        {
            bool lret = false;
            Lorrerex.PayrollCore.DataAccess._ALLOWNCE tALLOWNCE = new DataAccess._ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            if (tALLOWNCE.LoadByKey(ALLOW_CODE, YEAR))
            {
                if (tALLOWNCE.IS_PRORATE.Trim().ToUpper()=="T") lret = true; else lret = false;

            }
            tALLOWNCE = null;
            return lret;
        }

       
        /// <summary>
        /// Deletes every BANKTRX row matching the period, cycle and employee, using this class's
        /// connection and transaction. The prefix from GetParamSyntax is joined to each name, so
        /// the SQL parameters match the keys in p. Returns ExecuteNonQuery's result.
        /// </summary>
        public bool ClearAllBankTrx(string EMPCODE, string PERIOD, string CYCLE)
        {
            bool lret = false;
            Lorrerex.DbUtil.DbConnect d = new Lorrerex.DbUtil.DbConnect();
            d.dbConn = this.CONNECTIONS;
            d.dbTrans = this.TRANSACTIONS;
            Dictionary<string, object> p = new Dictionary<string, object>();
            p.Add("EMPCODE", EMPCODE);
            p.Add("PERIOD", PERIOD);
            p.Add("CYCLE", CYCLE);
            lret = d.ExecuteNonQuery("DELETE FROM BANKTRX WHERE PERIOD=" + d.GetParamSyntax() + "PERIOD" + " AND CYCLE=" + d.GetParamSyntax() + "CYCLE" + " AND EMPCODE=" + d.GetParamSyntax() + "EMPCODE", true, p);
            d = null;
            return lret;
        }
        public System.Data.DataSet GetPaySummary(string EMPCODE, string PERIOD, string CYCLE)
        {
            return new System.Data.DataSet();

        }

        
    }
}
