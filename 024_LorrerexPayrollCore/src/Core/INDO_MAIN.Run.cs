using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.Core
{
    /// <summary>
    /// The two run steps the Indonesian pieces call and no piece holds: EntryPoint2, the one
    /// employee run behind Process, and GeneratePayTransaction, the stage order of DoPayroll.
    /// </summary>
    public partial class INDO_MAIN
    {
        /// <summary>
        /// Runs one employee row through the Indonesian per-employee run of EntryPoint1 (profile,
        /// calculators, validation, DoPayroll, commit or rollback, summary row). The stage totals
        /// add up over the employees of a run, as the callers read them once after their loop.
        /// Returns false when the employee's calculation failed; the error stays in ErrMsg and
        /// MESSAGELOG as EntryPoint1 records it.
        /// </summary>
        public bool EntryPoint2(DataRow dataRow)
        {
            TimeSpan[] runTotals = { TOTALINITIALIZATION, TOTALBASIC, CALCNPLOTGRP, B4PAYTRX, TOTALCPF, TOTALGRP, TOTALALLOW, TOTALLEAVE, TOTALOT, TEST };
            int errorsBefore = ERRORCOUNT;
            // EntryPoint1 adds the employee's error to the list, which has to stand for it to be kept.
            if (sErrMsg == null)
                sErrMsg = new List<string>();

            // The 2024 income tax rates apply from the year 2024 on, when E_SETUP0 turns them on.
            _E_SETUP0 setup = new _E_SETUP0(CONNECTIONS, TRANSACTIONS);
            if (setup.LoadByKey("ePayroll", "income_tax_rate_2024") && setup.VALUE != null && setup.VALUE.Trim() == "1" && Convert.ToInt32(PERIOD.Substring(0, 4)) >= 2024)
                IsUse2024Rate = "1";
            else
                IsUse2024Rate = "";
            setup = null;

            DataTable dtEmployee = dataRow.Table.Clone();
            dtEmployee.ImportRow(dataRow);
            EntryPoint1(dtEmployee);

            TOTALINITIALIZATION += runTotals[0];
            TOTALBASIC += runTotals[1];
            CALCNPLOTGRP += runTotals[2];
            B4PAYTRX += runTotals[3];
            TOTALCPF += runTotals[4];
            TOTALGRP += runTotals[5];
            TOTALALLOW += runTotals[6];
            TOTALLEAVE += runTotals[7];
            TOTALOT += runTotals[8];
            TEST += runTotals[9];
            _TOTALEXECUTIONTIME += (EXECUTIONEND - EXECUTIONSTART);

            return ERRORCOUNT == errorsBefore;
        }

        /// <summary>
        /// Writes the employee's pay transactions in stage order: basic salary, then the run
        /// type's allowances (special, bonus, advance or the recurring ones), gross rate, rest
        /// day and shift pay, overtime, leave and prorated allowances, and last the statutory
        /// items (BPJS, PPh21) with the net wage, which INDO_COMPUTATION works out from the
        /// totals of the stages before it.
        /// </summary>
        protected void GeneratePayTransaction()
        {
            if (string.IsNullOrEmpty(BATCH_GROUP))
                BATCH_GROUP = "DEFAULT";

            BASICSTART = DateTime.Now;
            Basic.PROFILECODE = _PROFILECODE;
            Basic.RELOADBASIC = _RELOADBASIC;
            Basic.BATCH_GROUP = _BATCH_GROUP;
            Basic.SCRIPT_RUN = _SCRIPT_RUN;
            Basic.TRIAL_RUN = _TRIAL_RUN;
            Basic.IS_ADJ_BASIC = _IS_ADJ_BASIC;
            Basic.TRANSFERBASIC = _TRANSFERBASIC;
            Basic.Customize_Company = CUSTOMIZE_COMPANY;
            Basic.GeneratePayTransaction(_CTYPE, EMPSTATUS);
            MODIFYBASESALARY = Basic.MODIFYBASESALARY;
            CPFORDWAGE = Basic.CPFORDINARYWAGE;
            CPFWAGE = Basic.CPFWAGE;
            NMSOWAGE = Basic.MSOWAGE;
            Cpf.NWORKDAY = Basic.DAYSWORKPERMONTH;
            Fixed.DAYSWORKPERMONTH = Basic.DAYSWORKPERMONTH;
            BASICEND = DateTime.Now;

            Fixed.NEXRATE = NEXRATE;
            Fixed.LOCAL_CURR_CODE = LOCAL_CURR_CODE;
            Fixed.NEXRATE_LOCAL = NEXRATE_LOCAL;
            Fixed.BATCH_GROUP = _BATCH_GROUP;
            Fixed.SCRIPT_RUN = _SCRIPT_RUN;
            Fixed.TRIAL_RUN = _TRIAL_RUN;
            Fixed.RELOADBASIC = _RELOADBASIC;
            Fixed.PRORATE_ALLW_FMLR = _PRORATE_ALLW_FMLR;
            Fixed.NYEAR = Convert.ToInt32(PERIOD.Substring(0, 4));
            Fixed.NMONTH = Convert.ToInt32(PERIOD.Substring(4, 2));

            FIXALLOWSTART = DateTime.Now;
            if (_CTYPE == "SPECIAL")
            {
                ISPRORATEALLOWANCE = Fixed.Clear_AllwCode();
                Fixed.ProcessAllowance(false);
                DoSpecial();
            }
            else if (_CTYPE == "BONUS" || _CTYPE == "BONUSTRIAL")
            {
                Bonus_Special.CHECK_EXCLUDE_ZEROPAY = CHECK_EXCLUDE_ZEROPAY;
                DoBonus();
                IsBonusIsZeroAmount = Bonus_Special.IsBonusIsZeroAmount;
                if (IsBonusIsZeroAmount)
                    return;
                NBONUSWAGE = Bonus_Special.NBONUSWAGE;
            }
            else if (_CTYPE == "ADV" && !Com.LAST_PAYMENT_DATE_STATUS)
                AdvanceClaim();
            else
                Fixed.GeneratePayTransaction(_CTYPE, EMPSTATUS);
            FIXALLOWEND = DateTime.Now;

            if (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5" || CYCLE == "M" || CYCLE == "E" || CYCLE == "S")
            {
                if (_OT_HRS_CEILING > 0)
                    ComputeOTAllowance();

                GRPSTART = DateTime.Now;
                ISCPF = false;
                GRP.SCRIPT_RUN = _SCRIPT_RUN;
                GRP.COMPANYOTTABLE = COMPANYOTTABLE;
                GRP.GeneratePayTransaction(_CTYPE);
                GRPEND = DateTime.Now;

                Restday.GeneratePayTransaction(_CTYPE);
                Shift.GeneratePayTransaction();
                NTOTAL_SF = Shift.NTOTAL_SHIFTALLOWANCE;

                ISCPF = true;
                CalGRPNPLOTMain("");

                OTSTART = DateTime.Now;
                OT.COMPANYOTTABLE = COMPANYOTTABLE;
                OT.lib = lib;
                OT.Com = Com;
                OT.SCRIPT_RUN = _SCRIPT_RUN;
                OT.GeneratePayTransaction(_CTYPE);
                CalGRPNPLOTMain("OTNPL");
                OTEND = DateTime.Now;

                LEAVESTART = DateTime.Now;
                AllLeaves.IsTimesSolution = IsTimesSolution;
                if (CYCLE == "E" || EMPSTATUS != "AC")
                    AllLeaves.GeneratePayTransaction(_CTYPE, LINK_LEAVE);
                LEAVEEND = DateTime.Now;
            }
            else
            {
                ISCPF = true;
                CalGRPNPLOTMain("");
            }

            PROALLOWSTART = DateTime.Now;
            ProAllow.GeneratePayTransaction(_CTYPE);
            PROALLOWEND = DateTime.Now;

            CPFSTART = DateTime.Now;
            Cpf.NCPFWAGE = CPFWAGE;
            Cpf.NCPFAWWAGE = CPFAWWAGE;
            Cpf.NCPFORDWAGE = CPFORDWAGE;
            Cpf.NMSOWAGE = NMSOWAGE;
            Cpf.BASESALARY = BASESALARY;
            Cpf.MODIFYBASESALARY = Basic.MODIFYBASESALARY;
            Cpf.NACCUMNVC = Basic.NACCUMNVC;
            GetTotal();
            Cpf.NTOTAL_OT = Math.Round(CpfNTOTAL_OT, 2, MidpointRounding.AwayFromZero);
            Cpf.NTOTAL_RD = Math.Round(CpfNTOTAL_RD, 2, MidpointRounding.AwayFromZero);
            Cpf.NTOTAL_SHIFTALLOWANCE = Math.Round(CpfNTOTAL_SHIFTALLOWANCE, 2, MidpointRounding.AwayFromZero);
            Cpf.NTOTAL_NPL = Math.Round(CpfNTOTAL_NPL, 2, MidpointRounding.AwayFromZero);
            Cpf.NTOTAL_OT_FREQ = NTOTAL_OT_FREQ;
            Cpf.NTOTAL_RD_REQ = NTOTAL_RD_REQ;
            Cpf.NTOTAL_SHIFTALLOWANCE_FREQ = NTOTAL_SHIFTALLOWANCE_FREQ;
            Cpf.NTOTAL_NPL_FREQ = NTOTAL_NPL_FREQ;
            Cpf.NTOTAL_ABSENT_FREQ = NTOTAL_ABSENT_FREQ;
            Cpf.SCRIPT_RUN = _SCRIPT_RUN;
            Cpf.TRIAL_RUN = _TRIAL_RUN;
            Cpf.BATCH_GROUP = _BATCH_GROUP;
            Cpf.RELOADBASIC = _RELOADBASIC;
            Cpf.RECALC = _RECALC;
            Cpf.ISENCRYPT = ISENCRYPT;
            Cpf.IS_CHG_FUND = _IS_CHG_FUND;
            Cpf.SET_FUNDS = _SET_FUNDS;
            Cpf.IsRecalcuateInco = IsRecalcuateInco;
            Cpf.TaxRefund = TaxRefund;
            Cpf.IncoByMonthly = IncoByMonthly;
            Cpf.RetiredAgeDate = RetiredAgeDate;
            Cpf.GeneratePayTransaction(_CTYPE);
            CPFEND = DateTime.Now;
        }
    }
}
