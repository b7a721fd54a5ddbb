/*
 * Works out capped ordinary-wage (OW) totals, the yearly CPF maximum and the additional-wage (AW)
 * ceiling, voluntary employer CPF amounts and bank-transaction currency splits for one employee
 * and pay period, reading and writing through the data-access objects. GetOWLIMIT is the shared
 * cap used throughout: it clips a wage to the period's OW limit, or to a separate capping when
 * FUND_LEVY starts with VOL. GetYTDCPF2004 totals the year's YTD rows month by month and projects
 * the rest of the year. It stores the result in the employee's CPFMAX row for that year and leaves
 * NEWMAXCPF and the AW ceiling in shared fields. ComputeVol runs the CPF calculation, optionally
 * under the actual fund levy, then GetCPFContribution turns the result into a difference against
 * what the period's YTD rows already hold.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;



using Lorrerex.PayrollCore.Lib;
using Lorrerex.DbUtil;

using Lorrerex.PayrollCore.DataAccess;


namespace Lorrerex.PayrollCore.Core
{
    public partial class CPF
    {
        /// <summary>
        /// Returns NVALUE clipped to the ceiling for PPERIOD, so the result is min(NVALUE,
        /// ceiling); values at or below the ceiling, including negatives, pass through unchanged.
        /// For example, with an OWLIMIT of 6000, 7000 gives 6000 and 4500 gives 4500.
        /// </summary>
        protected double GetOWLIMIT(string PPERIOD, double NVALUE)
        {
            double d = 0;
            // FUND_LEVY shorter than three characters cannot carry the VOL prefix, so it falls to
            // the OWLIMIT parameter, and the length check keeps Substring from throwing.
            if (FUND_LEVY.Length >= 3)
            {
                if (FUND_LEVY.Substring(0, 3) == "VOL")
                {
                    if (NVALUE > GetOWCapping(PPERIOD))
                        d = GetOWCapping(PPERIOD);
                    else
                        d = NVALUE;
                }
                else
                {
                    if (NVALUE > Com.GetCPFParameter(PPERIOD, "OWLIMIT"))
                        d = Com.GetCPFParameter(PPERIOD, "OWLIMIT");
                    else
                        d = NVALUE;
                }
            }
            else
            {
                if (NVALUE > Com.GetCPFParameter(PPERIOD, "OWLIMIT"))
                    d = Com.GetCPFParameter(PPERIOD, "OWLIMIT");
                else
                    d = NVALUE;
            }

            return d;
        }

        /// <summary>
        /// Same clipping as the overload above, but for the current PERIOD and the parameterless
        /// GetOWCapping.
        /// </summary>
        protected double GetOWLIMIT(double NVALUE)
        {
            double d = 0;
            if (FUND_LEVY.Length >= 3)
            {
                if (FUND_LEVY.Substring(0, 3) == "VOL")
                {
                    if (NVALUE > GetOWCapping())
                        d = GetOWCapping();
                    else
                        d = NVALUE;
                }
                else
                {
                    if (NVALUE > Com.GetCPFParameter(PERIOD, "OWLIMIT"))
                        d = Com.GetCPFParameter(PERIOD, "OWLIMIT");
                    else
                        d = NVALUE;
                }
            }
            else
            {
                if (NVALUE > Com.GetCPFParameter(PERIOD, "OWLIMIT"))
                    d = Com.GetCPFParameter(PERIOD, "OWLIMIT");
                else
                    d = NVALUE;
            }

            return d;
        }

        /// <summary>
        /// Rebuilds the year-to-date OW and AW totals from the YTD rows of January through PERIOD
        /// and projects the remaining months of the year. It then writes the employee's CPFMAX row
        /// for the year and sets NEWMAXCPF, CPFMAX and the remaining AW ceiling _NCPFAWCEILING.
        /// </summary>
        protected void GetYTDCPF2004() 
        {
            // Every accumulator is reset first, because the loop below only adds to these fields.
            _OLDPERIOD = "";
            _NYTDACTAWWAGE_200701 = 0;
            _NYTDACTAWWAGE_200707 = 0;
            _NYTDMSOADD = 0;
            double NTemp2 = 0;
            _NYTDMSOAWWAGE = 0;
            _APPLYCEILING = false;
            _NYTDOWWAGE = 0;
            _NYTDOWWAGE = 0;
            _NCURRENTPAIDAW = 0;
            _NCPFAWCEILING = 0;
            _NYTDACTAWWAGE = 0;
            _NEWMAXCPF = 0;
            _NFIXAMOUNT = 0;
            _YTDSALARY = 0;
            _NADJUBASIC = 0;

            string NTHISMONTH;
            string NCPFPERIOD;
            // Start of the year, e.g. PERIOD 202406 gives 202401; it is also the fallback for
            // NCPFPERIOD when no YTD rows load.
            NTHISMONTH = PERIOD.Substring(0, 4) + "01";
            NCPFPERIOD = NTHISMONTH;
            NFIXAMOUNT = GetFixAmt();
            YTDPMBS = 0;
            double n = 0.0;
            double dblMonthBasic = 0.0;
            double cpfmax = 0.0;
            string tempP = string.Empty;

            List<string> fieldlist = new List<string>();
            fieldlist.Add("ACTUAL_AW_PAID");
            fieldlist.Add("CPFAWWAGE");
            fieldlist.Add("MSOADDWAGE");
            fieldlist.Add("MSOADD");
            fieldlist.Add("MSO");
            fieldlist.Add("CPFOWWAGE");

            _YTDEMPL objYTDEMPL = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);

            if (_lib == null) _lib = new Library();

            // For B or S cycles with no E-cycle YTD row yet for this period, n holds a projected
            // current-month OW of basic salary plus fixed amount, capped by GetOWLIMIT; otherwise
            // n stays 0.
            if (CYCLE == "B" || CYCLE == "S")
            {
                if (!objYTDEMPL.LoadByKey(EMPCODE, PERIOD, "E", fieldlist))
                {
                    n = GetOWLIMIT(PERIOD, BASESALARY + NFIXAMOUNT);

                    // 01/01/1900 is the "no termination" marker, so n is dropped only for a real
                    // termination that falls before this period starts.
                    if (TERMINATION_DATE != Convert.ToDateTime("01/01/1900") && TERMINATION_DATE < Convert.ToDateTime(PERIODSTARTDATE))
                        n = 0;
                }
            }

            // The loop relies on rows arriving in ascending period order with each period's rows
            // together: it breaks at the first later period and caps OW only when the period
            // changes.
            if (objYTDEMPL.LoadByKeyOverPeriod(EMPCODE, NTHISMONTH, fieldlist))
            {
                objYTDEMPL.Rewind();
                // The first loaded period seeds the month being grouped for the per-month OW cap.
                NCPFPERIOD = objYTDEMPL.PERIOD.Trim();

                for (int intIdx = 0; intIdx < objYTDEMPL.RowCount; intIdx++)
                {
                    // Rows of the current period from other cycles only add their AW paid to
                    // _NCURRENTPAIDAW; they stay out of the YTD totals.
                    if (objYTDEMPL.PERIOD == PERIOD)
                    {
                        if (objYTDEMPL.CYCLE != CYCLE)
                        {
                            if (objYTDEMPL.ACTUAL_AW_PAID > objYTDEMPL.CPFAWWAGE)
                            { }

                            _NCURRENTPAIDAW += objYTDEMPL.ACTUAL_AW_PAID;
                        }

                        objYTDEMPL.MoveNext();
                    }
                    else
                    {
                        if (Convert.ToInt32(objYTDEMPL.PERIOD) > Convert.ToInt32(PERIOD))
                        {
                            break;
                        }

                        _NYTDAWWAGE += objYTDEMPL.CPFAWWAGE;
                        _NYTDACTAWWAGE += objYTDEMPL.ACTUAL_AW_PAID;
                        // Running total of CPF AW wage minus actual AW paid; the first period
                        // where it turns positive is recorded in AwWagesExceedPeriod below.
                        _NYTDACTAWWAGE_200701 = _NYTDACTAWWAGE_200701 + objYTDEMPL.CPFAWWAGE - objYTDEMPL.ACTUAL_AW_PAID;
                        _NYTDMSOAWWAGE += objYTDEMPL.MSOADDWAGE;
                        _NYTDMSOADD += objYTDEMPL.MSOADD;
                        YTDPMBS += objYTDEMPL.MSO;

                        // CPFOWWAGE from all cycles of one month is summed before capping, so the
                        // limit applies to the month's total. For example, Jan rows of 4000 and
                        // 3000 with a 6000 limit add 6000, not 7000.
                        if (objYTDEMPL.PERIOD == NCPFPERIOD)
                            NTemp2 += objYTDEMPL.CPFOWWAGE;
                        else
                        {
                            // On a period change the finished month is capped with its own
                            // period's limit and added, then grouping restarts with the new row.
                            _NYTDOWWAGE = NYTDOWWAGE + GetOWLIMIT(NCPFPERIOD, NTemp2);
                            NTemp2 = objYTDEMPL.CPFOWWAGE;
                            NCPFPERIOD = objYTDEMPL.PERIOD;
                        }

                        // Set only once, on the first period where the AW difference goes
                        // positive.
                        if (_NYTDACTAWWAGE_200701 > 0 && AwWagesExceedPeriod == string.Empty)
                            AwWagesExceedPeriod = objYTDEMPL.PERIOD;

                        objYTDEMPL.MoveNext();
                    }
                }
            }

            // Rounds the YTD AW paid to two decimals before it is used in the ceiling at the end.
            _NYTDACTAWWAGE = lib.FormatFloat(_NYTDACTAWWAGE, "0.00");
            // Flushes the last month still held in NTemp2, which the loop never closed.
            _NYTDOWWAGE = _NYTDOWWAGE + GetOWLIMIT(NCPFPERIOD, NTemp2);


            EMPSTATUS = CHECKTERM;

            // A termination on or before the period end drops the fixed amount and skips the
            // annualised salary.
            if (Convert.ToDateTime(PERIODENDDATE) >= Convert.ToDateTime(TERMINATION_DATE) && TERMINATION_DATE != Convert.ToDateTime("01/01/1900"))
            {
                NFIXAMOUNT = 0;
            }
            else
            {
                if (!(EMPSTATUS == "F" || EMPSTATUS == "M" || EMPSTATUS == "T" || EMPSTATUS == "NT"))
                {
                    // Annualises OW and takes away what is already paid. For example, with n 0,
                    // YTD OW 30000, a capped current month of 6000 and NMONTH 6: 36000*12/6 =
                    // 72000, so YTDSALARY is 72000 - 30000 = 42000.
                    YTDSALARY = lib.FltRound(((n + NYTDOWWAGE + GetOWLIMIT(PERIOD, NFIXAMOUNT + NCPFORDWAGE + NCURRENTOWWAGE)) * 12) / NMONTH, 2) - NYTDOWWAGE;
                }
            }

            APPLYCEILING = true;
            // One CPFMAX row exists per employee and year; a new one is created when none loads,
            // otherwise the loaded row is updated.
            _CPFMAX _objCPFMAX = new _CPFMAX(CONNECTIONS, TRANSACTIONS);
            if (!_objCPFMAX.LoadByKey(EMPCODE, PERIOD.Substring(0, 4)))
            {
                _objCPFMAX.AddNew();
                _objCPFMAX.EMPCODE = EMPCODE;
                _objCPFMAX.YEAR = PERIOD.Substring(0, 4);
            }
            else
            {
                _objCPFMAX.ID = _objCPFMAX.ID;
                _objCPFMAX.EMPCODE = EMPCODE;
                _objCPFMAX.YEAR = PERIOD.Substring(0, 4);
            }

            // Original basic salary, used to project each month still to come.
            double dblOrgCPFBasicw = ORIGINAL_BASESALARY;
            // In December, or once terminated, no future months remain, so CPFMAX is the OWAW
            // parameter minus the OW of the year so far plus this month.
            if (PERIOD.Substring(4, 2) == "12" || (PERIODENDDATE >= TERMINATION_DATE && TERMINATION_DATE != Convert.ToDateTime("01/01/1900")))
            {
                if (PERIODENDDATE >= TERMINATION_DATE && TERMINATION_DATE != Convert.ToDateTime("01/01/1900"))
                    dblOrgCPFBasicw = 0;

                // For a B cycle with no current OW that is not terminated, the month's basic and
                // fixed amount are counted inside the capped current month instead of n.
                if (CYCLE == "B" && NCURRENTOWWAGE == 0)
                {
                    if (PERIODENDDATE >= TERMINATION_DATE && TERMINATION_DATE != Convert.ToDateTime("01/01/1900"))
                    {
                        _objCPFMAX.CPFMAX = Com.GetCPFParameter(PERIOD, ("OWAW")) - (n + NYTDOWWAGE + GetOWLIMIT(PERIOD, NCPFORDWAGE + NCURRENTOWWAGE));
                        _objCPFMAX.OWWAGE = n + NYTDOWWAGE + GetOWLIMIT(PERIOD, NCPFORDWAGE + NCURRENTOWWAGE);
                    }
                    else
                    {
                        _objCPFMAX.CPFMAX = Com.GetCPFParameter(PERIOD, ("OWAW")) - (NYTDOWWAGE + GetOWLIMIT(PERIOD, NCPFORDWAGE + NCURRENTOWWAGE + dblOrgCPFBasicw + NFIXAMOUNT));
                        _objCPFMAX.OWWAGE = NYTDOWWAGE + GetOWLIMIT(PERIOD, NCPFORDWAGE + NCURRENTOWWAGE + dblOrgCPFBasicw + NFIXAMOUNT);
                    }
                }
                else
                {
                    _objCPFMAX.CPFMAX = Com.GetCPFParameter(PERIOD, ("OWAW")) - (n + NYTDOWWAGE + GetOWLIMIT(PERIOD, NCPFORDWAGE + NCURRENTOWWAGE));
                    _objCPFMAX.OWWAGE = n + NYTDOWWAGE + GetOWLIMIT(PERIOD, NCPFORDWAGE + NCURRENTOWWAGE);
                }
            }
            else
            {
                // The choice rests on the year of NCPFPERIOD, the last month grouped above (or
                // January of PERIOD's year when no rows loaded). For that year each remaining
                // month is capped with its own period's limit, so months with different limits are
                // summed separately.
                if (NCPFPERIOD.Substring(0, 4) == "2023")
                {
                    cpfmax = 0;

                    // Builds the two-digit month periods after NMONTH, e.g. NMONTH 7 gives 202308
                    // through 202312, and each adds basic plus fixed amount capped for that month.
                    for (int i_2023_jan = NMONTH + 1; i_2023_jan <= 12; i_2023_jan++)
                    {
                        if (i_2023_jan > 9)
                        {
                            tempP = "2023" + i_2023_jan.ToString();
                        }
                        else
                        {
                            tempP = "20230" + i_2023_jan.ToString();
                        }
                        
                        dblMonthBasic = dblOrgCPFBasicw;
                        dblMonthBasic = GetOWLIMIT(tempP, (dblMonthBasic + NFIXAMOUNT));
                        cpfmax = cpfmax + GetOWLIMIT(tempP, dblMonthBasic);
                    }

                    _objCPFMAX.CPFMAX = Com.GetCPFParameter(PERIOD, ("OWAW")) - (NYTDOWWAGE + GetOWLIMIT(PERIOD, (n + NCPFORDWAGE + NCURRENTOWWAGE)) + cpfmax);
                    _objCPFMAX.OWWAGE = NYTDOWWAGE + GetOWLIMIT(PERIOD, (NCPFORDWAGE + NCURRENTOWWAGE + NFIXAMOUNT)) + cpfmax;

                }
                else
                {
                    // Other years assume one limit for the rest of the year. For example, OWAW
                    // 102000, YTD OW 36000, a capped current month of 6000, NMONTH 6 and capped
                    // basic 6000: 102000 - (36000 + 6000 + 6*6000) = 24000.
                    _objCPFMAX.CPFMAX = Com.GetCPFParameter(PERIOD, ("OWAW")) - (NYTDOWWAGE + GetOWLIMIT(PERIOD, n + NCPFORDWAGE + NCURRENTOWWAGE) + ((12 - NMONTH) * GetOWLIMIT(PERIOD, dblOrgCPFBasicw + NFIXAMOUNT)));
                    _objCPFMAX.OWWAGE = NYTDOWWAGE + GetOWLIMIT(PERIOD, NCPFORDWAGE + NCURRENTOWWAGE) + (12 - NMONTH) * GetOWLIMIT(PERIOD, dblOrgCPFBasicw + NFIXAMOUNT);
                }
            }

            // With no current-month wages at all, AWWAGE is the annualised capped OW; otherwise it
            // is the YTD plus current AW wages.
            if (n + NCPFORDWAGE + NCURRENTOWWAGE == 0)
                _objCPFMAX.AWWAGE = lib.FltRound((NYTDOWWAGE + GetOWLIMIT(PERIOD, dblOrgCPFBasicw + NFIXAMOUNT)) * 12 / NMONTH, 2);
            else
                _objCPFMAX.AWWAGE = NYTDAWWAGE + NCPFAWWAGE + NCURRENTAWWAGE;

            _objCPFMAX.BASIC = _objCPFMAX.BASIC;
            _objCPFMAX.EMP_NAME = EMPNAME;
            _objCPFMAX.Save();

            NEWMAXCPF = _objCPFMAX.CPFMAX;
            CPFMAX = _objCPFMAX.CPFMAX;
            // The AW still allowed is the yearly maximum less the AW actually paid this year,
            // floored at zero. For example, 24000 - 10000 = 14000, and a paid total of 30000 gives
            // 0.
            _NCPFAWCEILING = NEWMAXCPF - NYTDACTAWWAGE;

            if (_NCPFAWCEILING < 0)
                _NCPFAWCEILING = 0;

        }

        /// <summary>
        /// Older ceiling routine: it totals YTD AW actually paid, takes OW and AW totals from
        /// GetOWAWWage over a chosen range, and writes CPFMAX and the AW ceiling the same way,
        /// without projecting future months.
        /// </summary>
        protected void GetYTDCPF2004OLD()
        {
            APPLYCEILING = false;
            _NYTDOWWAGE = 0;
            _NYTDOWWAGE = 0;
            _NCURRENTPAIDAW = 0;
            _NCPFAWCEILING = 0;
            _NYTDACTAWWAGE = 0;
            _NEWMAXCPF = 0;
            _NFIXAMOUNT = 0;
            _YTDSALARY = 0;
            _NADJUBASIC = 0;
            _NYTDMSOAWWAGE = 0;

            string NTHISMONTH;
            string NCPFPERIOD;
            NTHISMONTH = PERIOD.Substring(0, 4) + "01";
            _YTDEMPL obj2 = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);

            if (_lib == null) _lib = new Library();

            // Rows come from LoadNearest with no field list. Current-period rows are skipped, so
            // only earlier months add to the AW-paid and MSO totals.
            if (obj2.LoadNearest(EMPCODE, NTHISMONTH, null))
            {
                obj2.Rewind();

                for (int intIdx = 0; intIdx < obj2.RowCount; intIdx++)
                {
                    if (Convert.ToInt32(obj2.PERIOD) > Convert.ToInt32(PERIOD))
                    {
                        break;
                    }

                    if (obj2.PERIOD == PERIOD)
                    {
                        if (obj2.CYCLE != CYCLE)
                        {
                            if (obj2.ACTUAL_AW_PAID > obj2.CPFAWWAGE)
                            { }
                        }

                        obj2.MoveNext();
                    }
                    else
                    {
                        if (obj2.ACTUAL_AW_PAID > obj2.CPFAWWAGE)
                        { }

                        _NYTDACTAWWAGE += obj2.ACTUAL_AW_PAID;
                        _NYTDMSOAWWAGE += obj2.MSOADDWAGE;
                        obj2.MoveNext();
                    }
                }
            }
            EMPSTATUS = CHECKTERM;

            // In December or after termination, the OW range is January through PERIOD of this
            // year (LASTCPFCEILING F); otherwise it is the whole previous year (LASTCPFCEILING Y).
            // The OW and AW totals used afterwards come from NYTDOWWAGE and NYTDAWWAGE.
            if (PERIOD.Substring(4, 2) == "12" || (PERIODENDDATE >= TERMINATION_DATE && TERMINATION_DATE != Convert.ToDateTime("01/01/1900")))
            {
                LASTCPFCEILING = "F";
                NTHISMONTH = PERIOD.Substring(0, 4) + "01";
                NCPFPERIOD = PERIOD;
                GetOWAWWage(NTHISMONTH, NCPFPERIOD);
            }
            else
            {
                LASTCPFCEILING = "Y";

                // Previous year's range, e.g. PERIOD 202406 gives 202301 to 202312.
                NTHISMONTH = Convert.ToString(Convert.ToInt32(PERIOD.Substring(0, 4)) - 1) + "01";
                NCPFPERIOD = Convert.ToString(Convert.ToInt32(PERIOD.Substring(0, 4)) - 1) + "12";

                GetOWAWWage(NTHISMONTH, NCPFPERIOD);
            }

            APPLYCEILING = true;

            _CPFMAX _objCPFMAX = new _CPFMAX(CONNECTIONS, TRANSACTIONS);
            if (!_objCPFMAX.LoadByKey(EMPCODE, PERIOD.Substring(0, 4)))
            {
                _objCPFMAX.AddNew();
                _objCPFMAX.EMPCODE = EMPCODE;
                _objCPFMAX.YEAR = PERIOD.Substring(0, 4);
            }
            else
            {
                _objCPFMAX.ID = _objCPFMAX.ID;
                _objCPFMAX.EMPCODE = EMPCODE;
                _objCPFMAX.YEAR = PERIOD.Substring(0, 4);
            }

            if (PERIOD.Substring(4, 2) == "12" || (PERIODENDDATE >= TERMINATION_DATE && TERMINATION_DATE != Convert.ToDateTime("01/01/1900")))
            {
                _objCPFMAX.CPFMAX = Com.GetCPFParameter(PERIOD, ("OWAW")) - (NYTDOWWAGE + GetOWLIMIT(PERIOD, NCPFORDWAGE + NCURRENTOWWAGE));
            }
            else
            {
                // For someone hired this year, GetOWLIMIT caps the whole sum of YTD and current
                // OW, not just the current month. Otherwise the previous year's OW total from
                // GetOWAWWage is deducted as it stands.
                if (HIRE_DATE.Year == Convert.ToInt32(PERIOD.Substring(0, 4)))
                    _objCPFMAX.CPFMAX = Com.GetCPFParameter(PERIOD, ("OWAW")) - GetOWLIMIT(PERIOD, NYTDOWWAGE + NCPFORDWAGE + NCURRENTOWWAGE);
                else
                    _objCPFMAX.CPFMAX = Com.GetCPFParameter(PERIOD, ("OWAW")) - NYTDOWWAGE;
            }

            _objCPFMAX.OWWAGE = NYTDOWWAGE;
            _objCPFMAX.AWWAGE = NYTDAWWAGE;
            _objCPFMAX.BASIC = _objCPFMAX.BASIC;
            _objCPFMAX.EMP_NAME = EMPNAME;
            _objCPFMAX.EMPCODE = EMPCODE;
            _objCPFMAX.Save();

            NEWMAXCPF = _objCPFMAX.CPFMAX;

            // Only NEWMAXCPF is set here; the CPFMAX field is left as it was, unlike in
            // GetYTDCPF2004.
            _NCPFAWCEILING = NEWMAXCPF - NYTDACTAWWAGE;

            if (_NCPFAWCEILING < 0)
                _NCPFAWCEILING = 0;
        }

        /// <summary>
        /// For each fund-split AW transaction paid in a currency other than the employee's own,
        /// moves that amount out of the home-currency bank transaction and into the
        /// foreign-currency one.
        /// </summary>
        protected void ProcessSplitAmounts()
        {
            DbConnect sqlDB = new DbConnect();
            sqlDB.dbConn = CONNECTIONS;
            sqlDB.dbTrans = TRANSACTIONS;
            sqlDB.DbSource = 1;

            double dblAmt = 0;
            int id = 0;
            int id_rev = 0;
            double dblrate = 0;
            double dblother = 0;            
            Dictionary<string, object> dict = new Dictionary<string, object>();

            _P_DTRXAW dtrxAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            _BANKTRX banktrx = new _BANKTRX(CONNECTIONS, TRANSACTIONS);
            _EXRATE exrate = new _EXRATE(CONNECTIONS, TRANSACTIONS);
            Library lib = new Library();

            dict.Add("PERIOD", PERIOD);
            dict.Add("CYCLE", CYCLE);
            dict.Add("EMPCODE", EMPCODE);
            dict.Add("CURR_CODE", "");
            dict.Add("ID", 0);
            dict.Add("ORIG_AMT", 0);
            dict.Add("OTHE_AMT", 0);
            dict.Add("BANK_AMT", 0);

            // All statements share one parameter dictionary; GetParamSyntax supplies the parameter
            // prefix, and the keys PERIOD, CYCLE, EMPCODE, CURR_CODE, ID and the amount keys are
            // swapped between calls.
            if (dtrxAW.LoadByKeyExFundSplit(PERIOD, CYCLE, EMPCODE, 'F'))
            {
                dtrxAW.Rewind();                
                for (int i=0; i < dtrxAW.RowCount; i++)
                {
                    id = 0;
                    id_rev = 0;
                    // Rows without a currency, or in the employee's own currency, are skipped.
                    if (!string.IsNullOrEmpty(dtrxAW.FCURR_CODE) && !string.IsNullOrEmpty(_FCURR_CODE) && dtrxAW.FCURR_CODE.Trim() != _FCURR_CODE.Trim())
                    {
                        dict["CURR_CODE"] = dtrxAW.FCURR_CODE;
                        // id is the latest bank transfer row (not CASH, CHEQ or blank bank) in the
                        // split's foreign currency.
                        sqlDB.ExecuteScalar("SELECT MAX(ID) ID FROM BANKTRX WHERE PERIOD=" + sqlDB.GetParamSyntax() + "PERIOD AND EMP_NO=" + sqlDB.GetParamSyntax() + "EMPCODE AND CYCLE=" + sqlDB.GetParamSyntax() + "CYCLE AND CURR_CODE=" + sqlDB.GetParamSyntax() + "CURR_CODE AND BANK_ID<>'CASH' AND BANK_ID<>'CHEQ' AND BANK_ID <> '' AND BANK_ID IS NOT NULL ", true, ref id, dict);                        

                        dict["CURR_CODE"] = _FCURR_CODE;
                        // id_rev is the latest home-currency bank transfer row with a non-zero
                        // amount, the one the split is taken from.
                        sqlDB.ExecuteScalar("SELECT MAX(ID) ID FROM BANKTRX WHERE PERIOD=" + sqlDB.GetParamSyntax() + "PERIOD AND EMP_NO=" + sqlDB.GetParamSyntax() + "EMPCODE AND CYCLE=" + sqlDB.GetParamSyntax() + "CYCLE AND CURR_CODE=" + sqlDB.GetParamSyntax() + "CURR_CODE AND BANK_ID<>'CASH' AND BANK_ID<>'CHEQ' AND BANK_ID <> '' AND BANK_ID IS NOT NULL AND TRAN_AMT <> 0 ", true, ref id_rev, dict);

                        // Nothing changes unless both rows exist.
                        if (id > 0 && id_rev > 0)
                        {
                            dict["ID"] = id_rev;
                            sqlDB.ExecuteScalar("SELECT TRAN_AMT FROM BANKTRX WHERE ID = " + sqlDB.GetParamSyntax() + "ID; ", true, ref dblAmt, dict);
                            sqlDB.ExecuteScalar("SELECT EX_RATE FROM BANKTRX WHERE ID = " + sqlDB.GetParamSyntax() + "ID; ", true, ref dblrate, dict);
                                                     

                            // Reduces the home row by the split and recomputes its bank amount
                            // with that row's own rate. For example, 3000 at rate 1.0 less 500
                            // gives 2500 and 2500.
                            dblAmt -= dtrxAW.AMT_EE;
                            dict["ORIG_AMT"] = lib.FltRound(dblAmt, 2);
                            dict["BANK_AMT"] = lib.FltRound(dblAmt * dblrate, 2);
                            sqlDB.ExecuteNonQuery("UPDATE BANKTRX SET TRAN_AMT = " + sqlDB.GetParamSyntax() + "ORIG_AMT, BANK_AMT = " + sqlDB.GetParamSyntax() + "BANK_AMT WHERE ID = " + sqlDB.GetParamSyntax() + "ID; ", true, dict);

                            // The foreign row gets the split amount, converted with the
                            // home-to-foreign rate for the period when one loads; otherwise
                            // BANK_AMT is the split amount unconverted.
                            if (exrate.LoadByKey(_FCURR_CODE, dtrxAW.FCURR_CODE, PERIOD))
                                dblother = dtrxAW.AMT_EE * exrate.EX_RATE;
                            else
                                dblother = (dtrxAW.AMT_EE != 0 ? dtrxAW.AMT_EE : 0);
                                

                            dict["OTHE_AMT"] = lib.FltRound(dtrxAW.AMT_EE, 2);
                            dict["BANK_AMT"] = lib.FltRound(dblother, 2);
                            dict["EX_RATE"] = exrate.EX_RATE;
                            dict["ID"] = id;
                            sqlDB.ExecuteNonQuery("UPDATE BANKTRX SET TRAN_AMT = " + sqlDB.GetParamSyntax() + "OTHE_AMT, EX_RATE=" + sqlDB.GetParamSyntax() + "EX_RATE, BANK_AMT=" + sqlDB.GetParamSyntax() + "BANK_AMT WHERE ID = " + sqlDB.GetParamSyntax() + "ID; ", true, dict);
                        }
                    }

                    dtrxAW.MoveNext();
                }
            }
            dtrxAW = null;
        }

        /// <summary>
        /// Voluntary employer CPF at 0.5% of ordinary wage, capped, plus 0.5% of the AW below the
        /// ceiling. It is saved as the VOLEMP transaction and returned.
        /// </summary>
        protected double ProcessVoluntoryCPF_PRINOLOR()
        {
            double NCPFVolEmployer = 0;
            
            _P_DTRXAW d = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

            // without additional wages above the ceiling, compute directly from the ordinary wages.
            if (NCPFAWWAGE_SUB_CEILING == 0 && NCPFORDWAGE != 0)
            {
                // Without AW the cap is 22, and the amount is rounded only at the end. For
                // example, a wage of 3000 gives 15.
                if (NCPFORDWAGE >= 4500)
                    NCPFVolEmployer = 22; // Max
                else
                    NCPFVolEmployer = (NCPFORDWAGE * 0.005);
            }
            else
            {
                // With AW the cap is 23 and the OW part is rounded on its own before the AW part
                // is added. For example, a wage of 5000 with 2000 of AW gives 23 + 10 = 33.
                if (NCPFORDWAGE >= 4500)
                    NCPFVolEmployer = 23; // Max
                else
                    NCPFVolEmployer = lib.FltRound((NCPFORDWAGE * 0.005), 0);

                if (NCPFAWWAGE_SUB_CEILING != 0)
                    NCPFVolEmployer = NCPFVolEmployer + (NCPFAWWAGE_SUB_CEILING * 0.005);
            }

            // Rounded to whole units and never negative.
            NCPFVolEmployer = lib.FltRound(NCPFVolEmployer, 0);
            if (NCPFVolEmployer < 0) NCPFVolEmployer = 0;

            // One VOLEMP row per period, cycle and employee: it is updated when found, otherwise
            // created.
            if (!(d.LoadByKey(PERIOD, CYCLE, EMPCODE, "VOLEMP")))
            {
                d.AddNew();
                d.PAYCODE = "VOLEMP";
                d.PERIOD = PERIOD;
                d.CYCLE = CYCLE;
                d.EMPCODE = EMPCODE;
            }
            else
            {
                d.PAYCODE = d.PAYCODE;
                d.PERIOD = PERIOD;
                d.CYCLE = CYCLE;
                d.EMPCODE = EMPCODE;
            }

            d.AMT_ER = NCPFVolEmployer;
            d.RATE = 0;
            d.FREQUENCY = 0;
            d.DESCR = "VOLUNTARY CPF EMPLOYER";
            d.NO = 0;
            d.COMPANY = _COMPANYCODE;
            d.DEPARTMENT = _DEPARTMENT; 
            d.CATEGORY = _CATEGORY;
            d.COSTCENTER = _COSTCENTER;
            d.FCURR_CODE = _FCURR_CODE;
            d.EXCHANGE_RATE = 1;
            d.BATCH_GROUP = _BATCH_GROUP;
            d.TRIAL_RUN = _TRIAL_RUN ? "T" : "F";
            d.CPFREFERENCE = _EMPLOYER_CPF_REF;
            d.OT_TYPE = "";
            d.Save(5);
            d = null;

            return NCPFVolEmployer;
        }

        /// <summary>
        /// Percentage-based voluntary employer CPF: the ordinary wage is capped according to the
        /// period, AW below the ceiling is added, and the rate applied. The amount is saved as
        /// VOLEMP and returned.
        /// </summary>
        protected double ProcessVoluntoryCPF_KCSBYPERCENT()
        {
            double VolemployerCpf = 0;
            double result = 0;

            _P_DTRXAW d = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

            result = 0;
            int iPeriod;

            // A non-numeric PERIOD stops the calculation with an exception, since the period
            // comparisons below parse it as an integer.
            try
            {
                iPeriod = int.Parse(PERIOD);
            }
            catch (Exception ex)
            {
                throw new Exception("PERIOD data error. Cpf.cs(ln:11125). " + ex.Message);
            }

            // salary ceiling applies from 201601.
            if (NCPFORDWAGE >= GetOWWAGELIMIT(PERIOD) && int.Parse(PERIOD) >= int.Parse("201601"))
                result = GetOWWAGELIMIT(PERIOD);
            else if (NCPFORDWAGE >= 5000 && int.Parse(PERIOD) >= int.Parse("201109"))
                result = 5000; 
            else if (NCPFORDWAGE >= 4500)
                result = 4500;
            else                
                result = NCPFORDWAGE;

            // AW below the ceiling is added uncapped after the OW cap. For example, an OW of 7000
            // with a 6000 limit and AW of 1000 gives a base of 7000.
            if (NCPFAWWAGE_SUB_CEILING != 0)
                result = result + NCPFAWWAGE_SUB_CEILING;
                            
            // VolemployerCpf is applied as a percent, rounded to whole units and floored at zero.
            result = lib.FltRound((result * VolemployerCpf) / 100, 0);
            if (result < 0) result = 0;

            // Creates or updates the single VOLEMP row for this period, cycle and employee, as in
            // the method above.
            if (!(d.LoadByKey(PERIOD, CYCLE, EMPCODE, "VOLEMP")))
            {
                d.AddNew();
                d.PAYCODE = "VOLEMP";
                d.PERIOD = PERIOD;
                d.CYCLE = CYCLE;
                d.EMPCODE = EMPCODE;
            }
            else
            {
                d.PAYCODE = d.PAYCODE;
                d.PERIOD = PERIOD;
                d.CYCLE = CYCLE;
                d.EMPCODE = EMPCODE;
            }

            d.AMT_ER = result;
            d.RATE = 0;
            d.FREQUENCY = 0;
            d.DESCR = "VOLUNTARY CPF EMPLOYER";
            d.NO = 0;
            d.COMPANY = _COMPANYCODE;

            d.DEPARTMENT = _DEPARTMENT; 
            d.CATEGORY = _CATEGORY;
            d.COSTCENTER = _COSTCENTER;
            d.FCURR_CODE = _FCURR_CODE;
            d.EXCHANGE_RATE = 1;
            d.BATCH_GROUP = _BATCH_GROUP;
            d.TRIAL_RUN = _TRIAL_RUN ? "T" : "F";
            d.CPFREFERENCE = _EMPLOYER_CPF_REF;
            d.OT_TYPE = "";
            d.Save(5);

            d = null;

            return result;

        }

        /// <summary>
        /// Totals the employee and employer CPF already held in this period's YTD rows across all
        /// cycles. It then turns NEEVOLCPF and NERVOLCPF from the values held on entry into
        /// absolute differences against those totals.
        /// </summary>
        protected void GetCPFContribution()
        {
            EMPLOYERCPFPAY = 0;
            EMPLOYEECPFPAY = 0;

            string NTHISMONTH;
            string NTHISYEAR;

            NTHISMONTH = PERIOD.Substring(0, 4) + "01";
            NTHISYEAR = PERIOD.Substring(0, 4) + "12";
            _YTDEMPL objYTDEMPL = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);

            // All fields are loaded for the employee's rows of PERIOD.
            if (objYTDEMPL.LoadByKey(EMPCODE, PERIOD, (List<string>)null))
            {
                DataSet d = objYTDEMPL.GetDataSet;
                if (d.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < d.Tables[0].Rows.Count; i++)
                    {
                        // Chooses VOL_CYCLE by priority E, then M, then B, then S. A found E
                        // always wins, but the later passes run only while VOL_CYCLE is empty, so
                        // a value set before the call is otherwise kept.
                        if (d.Tables[0].Rows[i]["CYCLE"].ToString() == "E")
                        {
                            VOL_CYCLE = "E";
                            break;
                        }
                    }
                    if (VOL_CYCLE == string.Empty)
                    {
                        for (int i = 0; i < d.Tables[0].Rows.Count; i++)
                        {
                            if (d.Tables[0].Rows[i]["CYCLE"].ToString() == "M")
                            {
                                VOL_CYCLE = "M";
                                break;
                            }
                        }
                    }
                    if (VOL_CYCLE == string.Empty)
                    {
                        for (int i = 0; i < d.Tables[0].Rows.Count; i++)
                        {
                            if (d.Tables[0].Rows[i]["CYCLE"].ToString() == "B")
                            {
                                VOL_CYCLE = "B";
                                break;
                            }
                        }
                    }
                    if (VOL_CYCLE == string.Empty)
                    {
                        for (int i = 0; i < d.Tables[0].Rows.Count; i++)
                        {
                            if (d.Tables[0].Rows[i]["CYCLE"].ToString() == "S")
                            {
                                VOL_CYCLE = "S";
                                break;
                            }
                        }
                    }
                }

                // The loop stops at the first row for another employee code and steps past rows of
                // other periods.
                objYTDEMPL.Rewind();

                for (int intIdx = 0; intIdx < objYTDEMPL.RowCount; intIdx++)
                {
                    if (objYTDEMPL.EMP_CODE.Trim() != EMPCODE)
                    {
                        break;
                    }

                    if (objYTDEMPL.PERIOD.Trim() != PERIOD)
                    {
                        objYTDEMPL.MoveNext();
                    }
                    else
                    {
                        // Every cycle other than VOL_CYCLE has its VOLCPF wage updated through
                        // Com.UpdateWages with zero amounts.
                        if (objYTDEMPL.CYCLE != VOL_CYCLE)
                        {
                            Com.UpdateWages(PERIOD, objYTDEMPL.CYCLE, EMPCODE, "VOLCPF",
                                                0, 0, 0, DEPARTMENT, COSTCENTER, CATEGORY,
                                                COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);
                        }

                        // Contributions from all of the period's cycles are summed, including
                        // VOL_CYCLE.
                        EMPLOYEECPFPAY = EMPLOYEECPFPAY + objYTDEMPL.EMPLOYEECPF;
                        EMPLOYERCPFPAY = EMPLOYERCPFPAY + objYTDEMPL.EMPLOYERCPF;
                        objYTDEMPL.MoveNext();
                    }
                }
            }
            // For example, 800 calculated on entry against 500 already recorded gives 300; the
            // absolute value keeps the result non-negative either way.
            NEEVOLCPF = Math.Abs(EMPLOYEECPFPAY - NEEVOLCPF);
            NERVOLCPF = Math.Abs(EMPLOYERCPFPAY - NERVOLCPF);
        }

        /// <summary>
        /// Computes the voluntary CPF difference for this period. It runs CalPayTrxCPF under the
        /// actual fund levy when one is given, or under the current levy when it is empty, and
        /// skips the calculation when it is NONE.
        /// </summary>
        protected void ComputeVol()
        {
            NERVOLCPF = 0;
            NEEVOLCPF = 0;
            INCLUDEVOLUNTORY = "N";
            // An empty ACTUAL_FUND_LEVY runs CalPayTrxCPF directly, without zeroing the pay totals
            // or swapping the levy.
            if (ACTUAL_FUND_LEVY != string.Empty)
            {
                string tmpFUND_LEVY = FUND_LEVY;
                if (ACTUAL_FUND_LEVY != "NONE")
                {
                    EMPLOYEECPFPAY = 0;
                    EMPLOYERCPFPAY = 0;
                    // FUND_LEVY is swapped only for the duration of CalPayTrxCPF, so logic that
                    // reads it, like the VOL test in GetOWLIMIT, uses the actual levy, and it is
                    // restored right after.
                    FUND_LEVY = ACTUAL_FUND_LEVY;
                    CalPayTrxCPF();
                    FUND_LEVY = tmpFUND_LEVY;
                }
            }
            else
            {
                CalPayTrxCPF();
            }

            // The freshly calculated totals seed NEEVOLCPF and NERVOLCPF, which GetCPFContribution
            // then turns into differences against the recorded YTD amounts.
            if (ACTUAL_FUND_LEVY != "NONE")
            {
                NEEVOLCPF = EMPLOYEECPFPAY;
                NERVOLCPF = EMPLOYERCPFPAY;
                GetCPFContribution();
            }
            else
            {
                // With NONE no new calculation ran, so the existing pay totals are taken as they
                // stand, made non-negative.
                NEEVOLCPF = Math.Abs(EMPLOYEECPFPAY);
                NERVOLCPF = Math.Abs(EMPLOYERCPFPAY);
            }
        }
    }
}
