/*
 * Works out one employee's bonus-due amount for the current PERIOD and CYCLE, pays it as an
 * allowance transaction, and writes the result back to the bonus-due and career records.
 * BonusDueComputation picks a start period from the stored record, the career's AWS dates and the
 * employment type. It then sums qualifying paid amounts, divides by twelve and hands the amount to
 * AppendAllowanceCode. AppendAllowanceCode creates or updates one allowance row, with script
 * overrides, exchange rate and rounding. The other members re-run rest-day and no-pay-leave
 * processing, apply queued recurring-allowance overrides, clear a user's bonus report rows and
 * format timing log lines. All of them use the shared CONNECTIONS/TRANSACTIONS and the PERIOD,
 * CYCLE and EMPCODE fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
    {
        /// <summary>
        /// Script engine for formula-code values. AppendAllowanceCode creates it on first use and
        /// reuses it on later calls.
        /// </summary>
        protected Lorrerex.PayrollScript.Core.SCRIPT_MAIN SM;
        /// <summary>
        /// Leave processor that CalNPL_Recalculate configures and calls. It is used there without
        /// being created, so it must be assigned before that method runs.
        /// </summary>
        private Lorrerex.PayrollCore.Core.LEAVES AllLeaves;
        /// <summary>
        /// Rest-day processor whose wage figures CalGRP_RD_Recalculate reads before and after
        /// reprocessing. Like AllLeaves, it must already be assigned when that method runs.
        /// </summary>
        private Lorrerex.PayrollCore.Core.RESTDAY Restday;
        /// <summary>
        /// AppendAllowanceCode replaces this helper on every call, while OverwriteRecurringAllw
        /// only creates it when it is null.
        /// </summary>
        private Lorrerex.PayrollCore.Lib.Library lib;
        /// <summary>
        /// Copied into AllLeaves.TRIAL_RUN before leave transactions are generated.
        /// </summary>
        private bool _TRIAL_RUN;

        //encahs

        //loging
        private DateTime logSub = new DateTime();
        /// <summary>
        /// Collects the timing lines that SetLog produces during leave generation.
        /// </summary>
        private StringBuilder sb = new StringBuilder();


        /// <summary>
        /// Compared with ProratedAlwSubjectToRd in CalGRP_RD_Recalculate; any difference forces the
        /// rest-day reprocess.
        /// </summary>
        public double TotalAllowRD { get; set; }
        /// <summary>
        /// Handed to Restday.TotalAllowRD when the rest-day reprocess runs.
        /// </summary>
        public double ProratedAlwSubjectToRd { get; set; }

        /// <summary>
        /// The bool returned is always false, because Result is never reassigned. The bonus work
        /// only happens when a "P" bonus-due record exists for EMPCODE, PERIOD and CYCLE. Its
        /// result is only persisted when the allowance named by BONUS_CODE exists for the year.
        /// </summary>
        public bool BonusDueComputation()
        {
            bool Result = false;
            double TotalBonusDue = 0;
            bool hasBonus = true;

            // Both data-access objects share the caller's connection and transaction, so their
            // loads and saves take part in that transaction.
            DataAccess._BONUS_DUE tbBonusDue = new DataAccess._BONUS_DUE(CONNECTIONS, TRANSACTIONS);
            DataAccess._EMP_PROS tbEmpPros = new DataAccess._EMP_PROS(CONNECTIONS, TRANSACTIONS);

            tbBonusDue.ClearDataSet();

            var isConfirmBased = false;
            var isProvisionalBased = false;
            // An existing "T" record is saved with mode 3 and marks the run as confirm-based.
            // Confirm-based runs later take their start period from the career's LAST_AWS_DATE.
            if (tbBonusDue.LoadByKey(EMPCODE, "T", PERIOD, CYCLE))
            {
                tbBonusDue.AUTOID = tbBonusDue.AUTOID;
                tbBonusDue.Save(3);
                isConfirmBased = true;
            }

            // Everything below needs the "P" record. Without it, no allowance is written and no
            // record is updated.
            if (tbBonusDue.LoadByKey(EMPCODE, "P", PERIOD, CYCLE))
            {
                Lorrerex.eSolution.ePayroll.DAL.BonusDueDAL bonusDueDAL = new Lorrerex.eSolution.ePayroll.DAL.BonusDueDAL();
                DbUtil.DbConnect oDbConnect = new DbUtil.DbConnect();
                oDbConnect.dbConn = CONNECTIONS;
                oDbConnect.dbTrans = TRANSACTIONS;
                Lorrerex.eSolution.ePayroll.BO.FilterBy oFilterBy = new Lorrerex.eSolution.ePayroll.BO.FilterBy();
                Lorrerex.eSolution.ePayroll.BO.BonusDue boBonusDue = new Lorrerex.eSolution.ePayroll.BO.BonusDue();
                Lib.Library oLibrary = new Lib.Library();
                // The window starts 11 months before PERIOD, so it covers twelve months counting
                // PERIOD itself. For example, PERIOD "202406" parses to 2024-06-01, moves back to
                // 2023-07-01 and gives FromPeriod "202307".
                DateTime transactionDate = DateTime.ParseExact(PERIOD + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                transactionDate = transactionDate.AddMonths(-11);
                DataTable dtbBonusDue = new DataTable();
                DataTable dtFixBonusDue = new DataTable();
                var prorateMonthly = (double)0;
                var workPaidPeriod = 0;
                DataTable dtProrate = new DataTable();

                oFilterBy.FromPeriod = transactionDate.Year.ToString() + transactionDate.Month.ToString().PadLeft(2, '0');
                oFilterBy.ToPeriod = PERIOD;
                oFilterBy.EmpNo = EMPCODE;
                oFilterBy.NumberOfCycle = 24;
                oFilterBy.IsPayment = "P"; //Paid transaction only
                oFilterBy.Period.Value = PERIOD;
                oFilterBy.Period.sCycle = CYCLE;

                // These stored values are the fallback. If the recomputation below finds no rows,
                // they are written back unchanged.
                prorateMonthly = Convert.ToDouble(tbBonusDue.TOTAL_WAGE);
                workPaidPeriod = tbBonusDue.WORK_PAID_PERIOD;

                // For HRRT and HRCO in cycle M, the start moves back one more month. In the
                // example above, "202307" becomes "202306".
                if ((EmploymentType == "HRRT" || EmploymentType == "HRCO") && (CYCLE == "M"))
                {
                    transactionDate = DateTime.ParseExact(oFilterBy.FromPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                    transactionDate = transactionDate.AddMonths(-1);
                    oFilterBy.FromPeriod = transactionDate.Year.ToString() + transactionDate.Month.ToString().PadLeft(2, '0');
                }

                // For confirm-based runs, the start is replaced by LAST_AWS_DATE of the career
                // linked through CAREERID, overriding the earlier start.
                if (isConfirmBased)
                {
                    tbEmpPros.ClearDataSet();
                    if (tbEmpPros.LoadCareerByBonusDueCareerID(tbBonusDue.CAREERID))
                    {
                        transactionDate = tbEmpPros.LAST_AWS_DATE;
                        oFilterBy.FromPeriod = transactionDate.Year.ToString() + transactionDate.Month.ToString().PadLeft(2, '0');
                    }
                }

                // Applies to the listed employment types, except MRRT, MRPE and MRPO staff whose
                // trimmed occupation code is "M-TITE".
                if ((EmploymentType == "MRRT" || EmploymentType == "MRPE" || EmploymentType == "MRPO" || EmploymentType == "SAEE" || EmploymentType == "SAGA" ||
                    EmploymentType == "HRFM" || EmploymentType == "HRGE") &&
                    ((EmploymentType == "MRRT" || EmploymentType == "MRPE" || EmploymentType == "MRPO") && OCCUPATIONCODE.Trim() == "M-TITE") == false)
                {
                    if (!isConfirmBased)
                    {
                        tbEmpPros.ClearDataSet();
                        if (tbEmpPros.LoadCareerByBonusDueCareerID(tbBonusDue.CAREERID))
                        {
                            // A year of 1900 or earlier is treated as no AWS date. Only an AWS
                            // date later than the current start moves the start and switches to
                            // provisional proration.
                            if (tbEmpPros.AWS_DATE.Year > 1900 && tbEmpPros.AWS_DATE > transactionDate)
                            {
                                transactionDate = tbEmpPros.AWS_DATE;
                                oFilterBy.FromPeriod = transactionDate.Year.ToString() + transactionDate.Month.ToString().PadLeft(2, '0');
                                isProvisionalBased = true;
                            }
                        }
                    }
                    else
                    {
                        // tbEmpPros still holds the career loaded in the confirm-based step, so
                        // this compares that career's AWS_DATE without changing the start.
                        if (tbEmpPros.AWS_DATE.Year > 1900 && tbEmpPros.AWS_DATE > transactionDate)
                        {
                            isProvisionalBased = true;
                        }
                    }
                }

                // Cleared here, so the CAREERID read when saving comes from this object only if
                // the non-confirm reload further down succeeds.
                tbEmpPros.ClearDataSet();
                // dtProrate is newly created, so its row count is always 0 and the schema is
                // always built. It receives the single summary row for provisional runs; PB
                // defaults to 0.
                if (isProvisionalBased)
                {
                    if (dtProrate.Rows.Count == 0)
                    {
                        DataColumn col1 = new DataColumn("AMT_EE", typeof(double));
                        DataColumn col2 = new DataColumn("EMP_NO", typeof(string));
                        DataColumn col3 = new DataColumn("WORK_PAID_PERIOD", typeof(int));
                        DataColumn col4 = new DataColumn("PB", typeof(decimal));
                        col4.DefaultValue = 0;
                        dtProrate.Columns.Add(col1);
                        dtProrate.Columns.Add(col2);
                        dtProrate.Columns.Add(col3);
                        dtProrate.Columns.Add(col4);
                    }
                }

                // Only confirmed records are recomputed from paid transactions. For other records,
                // TotalBonusDue stays 0 and no allowance line is written.
                if (tbBonusDue.IS_CONFIRMED == "Y")
                {
                    string allowIsBonus = string.Empty;
                    string notBonus = string.Empty;
                    if (EmploymentType != "HRIC")
                    {
                        // Allowances flagged as bonus for the year (the first four characters of
                        // PERIOD) are added to the code list. HRIC staff skip this lookup.
                        DataTable dtAllow = new Lorrerex.eSolution.ePayroll.DAL.AllowanceDAL().GetIsBonusAllowance(PERIOD.Substring(0, 4), oDbConnect);
                        if (dtAllow != null && dtAllow.Rows.Count > 0)
                        {
                            for (int i = 0; i < dtAllow.Rows.Count; i++)
                            {
                                // Each code gets "','" appended, and the last three characters are
                                // then cut off. For example, codes A and B give "A','B','" and
                                // then "A','B", matching the quoted-list style of the fixed codes
                                // below.
                                allowIsBonus = allowIsBonus + dtAllow.Rows[i]["ALLOW_CODE"].ToString().Trim() + "','";
                            }
                            if (allowIsBonus.Length > 0) allowIsBonus = allowIsBonus.Substring(0, allowIsBonus.Length - 3);
                            dtAllow.Dispose();
                        }
                    }

                    notBonus = "NPL Day-C','NPL Day-L','NPL Day-N','NPL Day-O";
                    if (tbBonusDue.BONUS_CODE.Contains("RETBONUS"))
                    {
                        Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL employeeDAL = new Lorrerex.eSolution.ePayroll.DAL.EmployeeDAL();
                        oFilterBy.PROCESS_EMPNO = oFilterBy.EmpNo;
                        // For RETBONUS, the employee DAL supplies the start period.
                        // transactionDate is not changed, so the day test in the provisional loop
                        // still uses the earlier date.
                        oFilterBy.FromPeriod = employeeDAL.LoadProrateFromPeriodForRetentionBonus_LORREVEX(oFilterBy, oDbConnect);
                    }

                    // The branch picks both the code list and the query. HRRT/HRCO and M-TITE
                    // staff get the short list from the multiple-cycle query. Provisional runs get
                    // the longer list with the NPL codes from the same query. The other monthly
                    // types use the eligible-monthly query, and RETBONUS adds code '14'.
                    if (((EmploymentType == "HRRT") || (EmploymentType == "HRCO")) ||
                        ((EmploymentType == "MRRT" || EmploymentType == "MRPE" || EmploymentType == "MRPO") && OCCUPATIONCODE.Trim() == "M-TITE"))
                    {
                        oFilterBy.IsBonusCode = (allowIsBonus == string.Empty) ? "BASIC','20','LEAVEAMT" : "BASIC','20','LEAVEAMT','" + allowIsBonus;
                        dtbBonusDue = bonusDueDAL.GetTransactionMultipleCycleHoulryRatedByEmpNo(oFilterBy, oDbConnect);
                    }
                    else if (isProvisionalBased)
                    {
                        oFilterBy.IsBonusCode = (allowIsBonus == string.Empty) ? "BASIC','LEAVEAMT','"+ notBonus +"','20','NPL','55','56','$DEDNPL" : "BASIC','LEAVEAMT','20','"+ notBonus +"','NPL','55','56','$DEDNPL','" + allowIsBonus;
                        dtbBonusDue = bonusDueDAL.GetTransactionMultipleCycleHoulryRatedByEmpNo(oFilterBy, oDbConnect);
                    }
                    else if (((EmploymentType == "MRRT") || (EmploymentType == "MRPE") || (EmploymentType == "MRPO") || (EmploymentType == "SAEE") || (EmploymentType == "SAGA") ||
                        (EmploymentType == "HRFM") || (EmploymentType == "HRGE") || (EmploymentType == "MRGE")))
                    {
                        oFilterBy.IsBonusCode = (allowIsBonus == string.Empty) ? "BASIC','LEAVEAMT','" + notBonus + "','20','NPL','55','56','$DEDNPL" : "BASIC','LEAVEAMT','20','"+ notBonus +"','NPL','55','56','$DEDNPL','" + allowIsBonus;
                        if(tbBonusDue.BONUS_CODE.Contains("RETBONUS"))
                        {
                            oFilterBy.IsBonusCode = (allowIsBonus == string.Empty) ? "BASIC','LEAVEAMT','20','14','" + notBonus + "','NPL','55','56','$DEDNPL" : "BASIC','LEAVEAMT','20','14','" + notBonus + "','NPL','55','56','$DEDNPL','" + allowIsBonus;
                        }
                        dtbBonusDue = bonusDueDAL.GetTransactionByEligibleMonthlyRateEmployee(oFilterBy, oDbConnect);
                    }

                    // HRIC matches none of the query branches, so dtbBonusDue stays empty and this
                    // stored amount is what is paid.
                    if (EmploymentType == "HRIC")
                    {
                        TotalBonusDue = Convert.ToDouble(tbBonusDue.BONUS_DUE_AMT);
                    }

                    if (dtbBonusDue != null && dtbBonusDue.Rows.Count > 0)
                    {
                        // The stored fallbacks are discarded once rows exist, and the totals are
                        // rebuilt from the rows.
                        prorateMonthly = 0;
                        workPaidPeriod = 0;
                        if (isProvisionalBased)
                        {
                            // The EMP_NO of the first row is carried onto the single summary row
                            // built below.
                            string typeOfWork = dtbBonusDue.Rows[0]["EMP_NO"].ToString().Trim();
                            for (int i = 0; i < dtbBonusDue.Rows.Count; i++)
                            {
                                // In the start period, a row is skipped when the start date falls
                                // after day 15 and the row's cycle is "M", or when the run itself
                                // is cycle "M". For example, with a start of 2024-03-20, a 202403
                                // "M" row is skipped. Rows in later periods are always counted.
                                if (Convert.ToInt32(dtbBonusDue.Rows[i]["PERIOD"]) == Convert.ToInt32(oFilterBy.FromPeriod))
                                {
                                    if (transactionDate.Day > 15 && dtbBonusDue.Rows[i]["CYCLE"].ToString().Trim() == "M")
                                    {
                                        continue;
                                    }
                                    if (CYCLE == "M")
                                    {
                                        continue;
                                    }
                                    workPaidPeriod = workPaidPeriod + 1;
                                    prorateMonthly = prorateMonthly + Convert.ToDouble(dtbBonusDue.Rows[i]["AMT_EE"]);
                                }
                                if (Convert.ToInt32(dtbBonusDue.Rows[i]["PERIOD"]) > Convert.ToInt32(oFilterBy.FromPeriod))
                                {
                                    workPaidPeriod = workPaidPeriod + 1;
                                    prorateMonthly = prorateMonthly + Convert.ToDouble(dtbBonusDue.Rows[i]["AMT_EE"]);
                                }
                            }

                            // The fetched rows are replaced by one summary row on the dtProrate
                            // schema. The else-branch below then reads its AMT_EE and
                            // WORK_PAID_PERIOD.
                            dtbBonusDue = dtProrate.Copy();
                            DataRow dr = dtbBonusDue.NewRow();
                            dr["EMP_NO"] = typeOfWork;
                            dr["AMT_EE"] = prorateMonthly;
                            dr["WORK_PAID_PERIOD"] = workPaidPeriod;
                            dtbBonusDue.Rows.Add(dr);
                        }

                        // Hourly-rated and M-TITE staff are recounted from the raw rows, walking
                        // from the last row towards the first.
                        if (((EmploymentType == "HRRT" || EmploymentType == "HRCO") && dtbBonusDue != null && dtbBonusDue.Rows.Count > 0) ||
                        ((EmploymentType == "MRRT" || EmploymentType == "MRPE" || EmploymentType == "MRPO") && OCCUPATIONCODE.Trim() == "M-TITE"))
                        {
                            workPaidPeriod = 0;
                            prorateMonthly = 0;
                            int z = 0;
                            int countAmount = dtbBonusDue.Rows.Count;

                            // The loop visits indices Count-1 down to 0, and z counts the rows
                            // visited. Only rows with period up to PERIOD and a positive amount
                            // are summed. The loop stops after 24 summed rows, or after 26 visited
                            // rows when it reaches the break test.
                            while (countAmount-- > 0)
                            {
                                z++;
                                int period = Convert.ToInt32(dtbBonusDue.Rows[countAmount]["PERIOD"]);
                                string cyclex = dtbBonusDue.Rows[countAmount]["CYCLE"].ToString();
                                double Amountx = Convert.ToDouble(dtbBonusDue.Rows[countAmount]["AMT_EE"]);

                                if (period <= Convert.ToInt32(PERIOD))
                                {
                                    // In cycle M, a row in PERIOD with a different cycle is
                                    // ignored, and so is an "M" row in the start period. Neither
                                    // is counted.
                                    if (period == Convert.ToInt32(PERIOD) && CYCLE != cyclex && CYCLE == "M")
                                    {
                                        // same period or but not same cycle all M payroll return
                                        continue;
                                    }
                                    if (period == Convert.ToInt32(oFilterBy.FromPeriod) && CYCLE == cyclex && cyclex == "M")
                                    {
                                        continue;
                                    }
                                    if (workPaidPeriod < 24 && Amountx > 0)
                                    {
                                        workPaidPeriod++;
                                        prorateMonthly = prorateMonthly + Amountx;
                                    }

                                    if (workPaidPeriod == 24)
                                    {
                                        break;
                                    }
                                    if (z >= 26)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Other cases take the first row as it is, which is either the DAL's
                            // aggregate row or the provisional summary row. AMT_EE is rounded to 2
                            // places.
                            prorateMonthly = Convert.ToDouble(dtbBonusDue.Rows[0]["AMT_EE"]);
                            prorateMonthly = oLibrary.FltRound(prorateMonthly, 2);
                            workPaidPeriod = Convert.ToInt32(dtbBonusDue.Rows[0]["WORK_PAID_PERIOD"]);
                        }

                        // The bonus is one twelfth of the summed wages, and RETBONUS pays half of
                        // that. For example, 36000 gives 3000, or 1500 for RETBONUS.
                        TotalBonusDue = prorateMonthly / 12;
                        if (tbBonusDue.BONUS_CODE.Contains("RETBONUS"))
                        {
                            TotalBonusDue = (prorateMonthly / 12) * 0.5;
                        }
                        // Hourly-rated and M-TITE staff with fewer than 20 counted periods get no
                        // bonus, and the record is marked "N".
                        if (((EmploymentType == "HRRT" || EmploymentType == "HRCO" ||
                            ((EmploymentType == "MRRT" || EmploymentType == "MRPE" || EmploymentType == "MRPO") && OCCUPATIONCODE.Trim() == "M-TITE")) &&
                            workPaidPeriod < 20))
                        {
                            TotalBonusDue = 0;
                            hasBonus = false;
                        }

                        TotalBonusDue = oLibrary.FltRound(TotalBonusDue, 2);
                    }
                }

                // The allowance is looked up by BONUS_CODE and year. If none is found, nothing is
                // paid and neither record is saved.
                BusinessLogic.ALLOWANCE tbAllow = new BusinessLogic.ALLOWANCE(CONNECTIONS, TRANSACTIONS);
                tbAllow.ClearDataSet();
                if (tbAllow.LoadByKey(tbBonusDue.BONUS_CODE, PERIOD.Substring(0, 4)))
                {
                    // total wage is average wagw
                    if (TotalBonusDue > 0)
                    {
                        // The amount is only posted when positive, with a fixed transaction
                        // currency of "SGD".
                        AppendAllowanceCode(tbAllow, TotalBonusDue, tbAllow.IS_FUND, "SGD");
                    }

                    // For non-confirm runs, the career row matching EMP_NO and AWS_DATE takes the
                    // record's AWS dates. That row stays loaded, so its CAREERID is used below.
                    if (!isConfirmBased)
                    {
                        tbEmpPros.ClearDataSet();
                        if (tbEmpPros.LoadTop1ByAWS_DATE(tbBonusDue.EMP_NO, tbBonusDue.AWS_DATE))
                        {
                            tbEmpPros.AWS_DATE = tbBonusDue.AWS_DATE;
                            tbEmpPros.NEXT_AWS_DATE = tbBonusDue.NEXT_AWS_DATE;
                            tbEmpPros.CAREERID = tbEmpPros.CAREERID;
                            tbEmpPros.Save(1);
                        }
                    }

                    tbBonusDue.AUTOID = tbBonusDue.AUTOID;
                    // hasBonus is only cleared by the under-20 rule, so a zero amount from an
                    // empty query still saves as "T".
                    tbBonusDue.IS_PAYMENT = hasBonus ? "T" : "N";
                    tbBonusDue.TOTAL_WAGE = Convert.ToDecimal(prorateMonthly);
                    tbBonusDue.BONUS_DUE_AMT = Convert.ToDecimal(TotalBonusDue);
                    tbBonusDue.WORK_PAID_PERIOD = workPaidPeriod;
                    // The record keeps its own CAREERID when the career object reports 0.
                    tbBonusDue.CAREERID = tbEmpPros.CAREERID == 0 ? tbBonusDue.CAREERID : tbEmpPros.CAREERID;
                    tbBonusDue.Save(1);
                }
                tbAllow = null;
                tbEmpPros = null;
                dtbBonusDue.Dispose(); ;
            }
            tbBonusDue = null;
            TotalBonusDue = 0;
            return Result;
        }
        /// <summary>
        /// Writes one allowance row keyed by PERIOD, CYCLE, EMPCODE, trimmed ALLOW_CODE, NO -1 and
        /// TRIAL_RAN. A missing row is only created when RELOADBASIC is set; otherwise the method
        /// returns without writing. An existing row is overwritten in place.
        /// </summary>
        protected void AppendAllowanceCode(Lorrerex.PayrollCore.BusinessLogic.ALLOWANCE TableAllowance, double AllowanceAmount, string CpfType, string TRANS_CURR_CODE)
        {
            if (SM == null) SM = new Lorrerex.PayrollScript.Core.SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            DataAccess._P_DTRXAW TablePayTrxAllowance = new DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            if (TablePayTrxAllowance != null) TablePayTrxAllowance.ClearDataSet();


            // -1 is used both for the lookup and for the NO field, so repeated calls hit the same
            // row.
            Int32 bo_number = -1;

            if (!TablePayTrxAllowance.LoadByKey(PERIOD, CYCLE, EMPCODE, TableAllowance.ALLOW_CODE.Trim(), bo_number, TRIAL_RAN))
            {
                if (!RELOADBASIC) return;
                TablePayTrxAllowance.AddNew();
            }
            else
            {
                TablePayTrxAllowance.ID = TablePayTrxAllowance.ID;
            }
            // for change rate based on monthly system
            if (IsCurrencyPO == "1")
            {
                TablePayTrxAllowance.EXCHANGE_RATE = NEXRATE;
            }

            TablePayTrxAllowance.OT_TYPE = TablePayTrxAllowance.OT_TYPE;
            TablePayTrxAllowance.PERIOD = PERIOD;
            TablePayTrxAllowance.CYCLE = CYCLE;
            TablePayTrxAllowance.EMPCODE = EMPCODE;
            TablePayTrxAllowance.NO = bo_number;
            TablePayTrxAllowance.PAYCODE = TableAllowance.ALLOW_CODE;
            TablePayTrxAllowance.AMT_EE = AllowanceAmount;
            TablePayTrxAllowance.FREQUENCY = TablePayTrxAllowance.FREQUENCY;
            TablePayTrxAllowance.RATE = TablePayTrxAllowance.RATE;
            TablePayTrxAllowance.DESCR = TableAllowance.DESC;
            TablePayTrxAllowance.COMPANY = _COMPANYCODE;
            TablePayTrxAllowance.DEPARTMENT = _DEPARTMENT;
            TablePayTrxAllowance.CATEGORY = _CATEGORY;
            TablePayTrxAllowance.COSTCENTER = _COSTCENTER;
            TablePayTrxAllowance.BATCH_GROUP = BATCH_GROUP;
            if (TRIAL_RUN) TablePayTrxAllowance.TRIAL_RUN = "T";
            else
                TablePayTrxAllowance.TRIAL_RUN = "F";

            // With IS_PCB "R", RATE takes the amount. Otherwise, a non-zero formula value from the
            // script engine replaces AMT_EE when _SCRIPT_RUN is set. Failing that, AMT_EE keeps
            // the AllowanceAmount assigned above.
            if (TableAllowance.IS_PCB == "R")
                TablePayTrxAllowance.RATE = AllowanceAmount;
            else if (_RELOADBASIC)
            {
                if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(TableAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0)
                    TablePayTrxAllowance.AMT_EE = SM.GetValueFromFormulaCode(TableAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE);
                else
                    TablePayTrxAllowance.AMT_EE = AllowanceAmount;
            }
            else if (_SCRIPT_RUN && SM.GetValueFromFormulaCode(TableAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE) != 0) TablePayTrxAllowance.AMT_EE = SM.GetValueFromFormulaCode(TableAllowance.ALLOW_CODE.Trim(), EMPCODE, PERIOD, CYCLE);
                else TablePayTrxAllowance.AMT_EE = TablePayTrxAllowance.AMT_EE;
                


            // A blank transaction, foreign or local currency code gives rate 1. Otherwise the rate
            // is NEXRATE when IsCurrencyPO is "1" or the currencies differ, and 1 when the
            // transaction currency equals FCURR_CODE.
            if (TRANS_CURR_CODE.Trim() != string.Empty && FCURR_CODE.Trim() != string.Empty && LOCAL_CURR_CODE.Trim() != string.Empty)
            {
                if (!RELOADBASIC)
                {
                    // Without RELOADBASIC, the shared NEXRATE field is overwritten with the rate
                    // already stored on the row before it is reused.
                    NEXRATE = TablePayTrxAllowance.EXCHANGE_RATE;
                }
                // Exchange rate - if the find exchange rate based on currency emp table
                if (string.IsNullOrEmpty(FCURR_CODE))
                    TablePayTrxAllowance.EXCHANGE_RATE = 1;
                else if (IsCurrencyPO == "1")
                    TablePayTrxAllowance.EXCHANGE_RATE = NEXRATE;
                else if (TRANS_CURR_CODE.Trim() == FCURR_CODE.Trim())
                    TablePayTrxAllowance.EXCHANGE_RATE = 1;
                else
                    TablePayTrxAllowance.EXCHANGE_RATE = NEXRATE; // use same rate as basic
            }
            else
            {
                TablePayTrxAllowance.EXCHANGE_RATE = 1;
            }

            TablePayTrxAllowance.CPFREFERENCE = _EMPLOYER_CPF_REF;

            // A reload takes the current FCURR_CODE. Otherwise the row keeps the currency it
            // already had.
            if (!RELOADBASIC)
            {
                TablePayTrxAllowance.FCURR_CODE = TablePayTrxAllowance.FCURR_CODE;
            }
            else
            {
                TablePayTrxAllowance.FCURR_CODE = FCURR_CODE;
            }
            TablePayTrxAllowance.SCURR_CODE = TRANS_CURR_CODE;
            TablePayTrxAllowance.SPLIT_AMT = TablePayTrxAllowance.SPLIT_AMT;

            // When the currencies match, FAMOUNT_EE is the amount and CV_AMT_EE is converted with
            // NEXRATE_LOCAL. Otherwise FAMOUNT_EE is converted, so 100 at rate 1.35 gives 135, and
            // CV_AMT_EE stays 100.
            if (TRANS_CURR_CODE.Trim() == FCURR_CODE.Trim())
            {
                TablePayTrxAllowance.FAMOUNT_EE = TablePayTrxAllowance.AMT_EE;
                TablePayTrxAllowance.CV_AMT_EE = TablePayTrxAllowance.AMT_EE * NEXRATE_LOCAL;
            }
            else
            {
                TablePayTrxAllowance.FAMOUNT_EE = TablePayTrxAllowance.AMT_EE * TablePayTrxAllowance.EXCHANGE_RATE;
                TablePayTrxAllowance.CV_AMT_EE = TablePayTrxAllowance.AMT_EE;
            }

            
            // for change rate based on monthly system
            if (IsCurrencyPO == "1" && RELOADBASIC)
                TablePayTrxAllowance.AMT_EE = TablePayTrxAllowance.AMT_EE * TablePayTrxAllowance.EXCHANGE_RATE;

            // The amount is rounded to 8 places and then to 2, after the optional currency
            // conversion. FAMOUNT_EE and CV_AMT_EE were computed before this step and are not
            // rounded here.
            lib = new Lib.Library();
            TablePayTrxAllowance.AMT_EE = lib.FltRound(lib.FltRound(TablePayTrxAllowance.AMT_EE, 8), 2);

            TablePayTrxAllowance.Save(10);
        }
        /// <summary>
        /// Counts dbo tables named BONUS_RPT and deletes that user's rows only when the count is
        /// exactly 1, passing UserID as a parameter. It returns that table count, not the number of
        /// rows deleted.
        /// </summary>
        public int DeleteBonusRpt(string UserID)
        {
            int obj = 0;
            DbUtil.DbConnect oDbConnect = new DbUtil.DbConnect();
            Dictionary<string, object> FilterWhat = new Dictionary<string, object>();
            FilterWhat = new Dictionary<string, object>();
            FilterWhat.Add("USERID", UserID);
            oDbConnect.dbConn = CONNECTIONS;
            oDbConnect.dbTrans = TRANSACTIONS;
            oDbConnect.DbSource = DbUtil.eDataSource.DB_CURRENT;
            oDbConnect.ExecuteScalar("SELECT Count(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = 'dbo' AND " +
                " TABLE_NAME = 'BONUS_RPT'", false, ref obj);
            if (obj == 1)
                oDbConnect.ExecuteNonQuery("DELETE FROM BONUS_RPT WHERE USERID=" + oDbConnect.GetParamSyntax() + "USERID"
                    , false, FilterWhat);
            oDbConnect = null;
            return obj;
        }
        /// <summary>
        /// Formats the time since logSub. TimeSpan.Minutes is only the 0–59 minute component, so 75
        /// seconds prints "1 min(s) 15 sec(s) …" and whole hours are not shown.
        /// </summary>
        private string SetLog(string LogFunctionName)
        {
            TimeSpan timeDiff = DateTime.Now - logSub;
            if (timeDiff.Minutes > 0)
                return timeDiff.Minutes.ToString() + " min(s) " + timeDiff.Seconds.ToString() + " sec(s) " + timeDiff.Milliseconds.ToString() + " milli(s) - " + LogFunctionName + "\r\n";
            else
                return timeDiff.Seconds.ToString() + " sec(s) " + timeDiff.Milliseconds.ToString() + " milli(s) - " + LogFunctionName + "\r\n";
        }
        /// <summary>
        /// Reprocesses rest-day pay only when the allowance subgroup or the rest-day allowance
        /// total changed. It then swaps the old rest-day contribution in the wage totals for the
        /// new one.
        /// </summary>
        private void CalGRP_RD_Recalculate(string CTYPE)
        {
            #region Rest Day
            //=======Housekeeping rest day + Public Holiday (MOM) Calculate (Start)============================
            bool ReCalculate = false;

            if (Restday.NALLOWANCESUB_GRP != ALLOWANCESUBGRP)
            {
                ReCalculate = true;
            }
            
            if (this.TotalAllowRD != ProratedAlwSubjectToRd)
            {
                ReCalculate = true;
            }

            if (ReCalculate == false)
            {
                return;
            }

            // These snapshots of the previous rest-day wages must be taken before the reprocess so
            // that only the difference is applied below.
            double _cpfwage = Restday.CPFWAGE;
            double _cpfawwage = Restday.CPFAWWAGE;
            double _cpfordwage = Restday.CPFORDWAGE;
            double _NMSOWAGE = Restday.MSOWAGE;
            double _FCPFWAGE = Restday.FCPFWAGE;
            double _FCPFAWWAGE = Restday.FCPFAWWAGE;
            double _FCPFOWWAGE = Restday.FCPFOWWAGE;
            double _NTOTAL_RD = Restday.NTOTAL_RD;

            Restday.NALLOWANCESUB_GRP = ALLOWANCESUBGRP;
            Restday.NSHIFTSUB_GRP = TOTALSHIFTSUBJ_GRP;
            Restday.TotalAllowRD = this.ProratedAlwSubjectToRd;

            bool RecalculateRDResult = Restday.ReprocessRestDayPayTransaction(CTYPE);


            if (RecalculateRDResult)
            {
                if (COUNTRY == "SINGAPORE")
                {
                    // Each total becomes total − old + new. For example, CPFWAGE 5000 with an old
                    // rest-day part of 200 and a new one of 260 becomes 5060.
                    CPFWAGE = CPFWAGE - _cpfwage + Restday.CPFWAGE;
                    CPFAWWAGE = CPFAWWAGE - _cpfawwage + Restday.CPFAWWAGE;
                    CPFORDWAGE = CPFORDWAGE - _cpfordwage + Restday.CPFORDWAGE;
                    NMSOWAGE = NMSOWAGE - _NMSOWAGE + Restday.MSOWAGE;
                    FCPFWAGE = FCPFWAGE - _FCPFWAGE + Restday.FCPFWAGE;
                    FCPFAWWAGE = FCPFAWWAGE - _FCPFAWWAGE + Restday.FCPFAWWAGE;
                    FCPFOWWAGE = FCPFOWWAGE - _FCPFOWWAGE + Restday.FCPFOWWAGE;

                }
                else
                {
                    // Outside Singapore, only the change in NTOTAL_RD is added, and it goes to
                    // three wage totals.
                    CPFWAGE += Restday.NTOTAL_RD - _NTOTAL_RD;
                    CPFORDWAGE += Restday.NTOTAL_RD - _NTOTAL_RD;
                    NCPFORDWAGE += Restday.NTOTAL_RD - _NTOTAL_RD;
                }
            }

            //=======Housekeeping rest day + Public Holiday (MOM) Calculate (END)============================


            #endregion Rest Day
        }
        /// <summary>
        /// Passes the run's settings to AllLeaves and regenerates leave pay transactions, logging
        /// the elapsed time into sb.
        /// </summary>
        private void CalNPL_Recalculate()
        {

            // The no-pay-leave step only runs when the subject allowance changed,
            // CUSTOMIZE_COMPANY is not "LORREVEX", and it is not "RES".
            if (!(ALLOWANCESUBNPL != FIX_ALLOWANCE_SUBNPLAMT && CUSTOMIZE_COMPANY != "LORREVEX") || CUSTOMIZE_COMPANY == "RES")
            {
                return;
            }

            #region NPL
            // Cycle "B" never regenerates leave.
            if (CYCLE != "B")
            {
                // Resets the timer so SetLog measures only the leave generation.
                logSub = DateTime.Now;
                // X-month employees with X-month enabled have AllLeaves.ALLOWANCESUBNPL zeroed.
                // Everyone else sets NPLALLOWANCESUB instead, which is a different property.
                if (XMONTH_EMPLOYEE && XMONTH_ENABLED) AllLeaves.ALLOWANCESUBNPL = 0;
                else AllLeaves.NPLALLOWANCESUB = ALLOWANCESUBNPL;

                AllLeaves.SubjectToNoPayLeave_L = SubjectToNoPayLeave_L;
                AllLeaves.BATCH_GROUP = _BATCH_GROUP;
                AllLeaves.SCRIPT_RUN = _SCRIPT_RUN;
                AllLeaves.TRIAL_RUN = _TRIAL_RUN;
                AllLeaves.RELOADBASIC = _RELOADBASIC;
                AllLeaves.DAYS_PER_USER = DAYS_PER_USER;
                AllLeaves.EMPSTATUS = EMPSTATUS;
                AllLeaves.EncahsAdjustType = EncahsAdjustType;
                AllLeaves.SalaryComponent = SalaryComponentLeave;
                AllLeaves.SalaryComponent_L = SalaryComponentLeave_L;
                AllLeaves.NplCycle = NplCycle;
                // The "LORREVEX" and "RES" cycle checks here cannot be met, because the guard above has
                // already returned for both companies.
                if ((CYCLE == "E" || CYCLE == "S") || EMPSTATUS != "AC" ||
                    (CUSTOMIZE_COMPANY == "LORREVEX" && (CYCLE == "E" || CYCLE == "M") ||
                    (CUSTOMIZE_COMPANY == "RES" && (CYCLE == "1" || CYCLE == "2" || CYCLE == "3" || CYCLE == "4" || CYCLE == "5"))))
                {
                    // Full generation runs for cycles "E" and "S" or any status other than "AC".
                    AllLeaves.GeneratePayTransaction(_CTYPE, LINK_LEAVE);
                    sb.Append(SetLog("Generate Leave"));
                }
                else if (this.CYCLE == "M")
                {
                    // Active employees in cycle "M" get the mid-month generation. Other cycles
                    // generate nothing.
                    AllLeaves.GeneratePayTransactionForMidMonth(_CTYPE, LINK_LEAVE);
                    sb.Append(SetLog("Generate Leave for Mid month"));
                }
            }
            #endregion NPL

        }

        /// <summary>
        /// Applies overwriteRecurringAllowanceList to this run's allowance rows. Rows matched by
        /// trimmed EMPCODE and PAYCODE are updated and their items removed. Leftover items are
        /// inserted as new "ALLOW" rows, and the list is emptied at the end.
        /// </summary>
        protected void OverwriteRecurringAllw()
        {
            DataAccess._P_DTRXAW TablePayTrxAllowance = new DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            Dictionary<string, object> Filters = new Dictionary<string, object>();
            Dictionary<string, object> Setter = new Dictionary<string, object>();
            Dictionary<string, object> InsertData = new Dictionary<string, object>();
            // Reuses the shared helper when one already exists.
            lib = lib != null ? lib : new Lib.Library();
            // This local variable hides the log field sb and holds the SQL text.
            String sb = string.Empty;
            
            if (TablePayTrxAllowance.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                // The row cursor is rewound and advanced with MoveNext; RowCount bounds the loop.
                TablePayTrxAllowance.Rewind();
                for (int i = 0; i < TablePayTrxAllowance.RowCount; i++)
                {
                    // Only the first matching item is taken. Because matched items are removed, a
                    // second row with the same paycode can only match another item.
                    DataAccess._P_HTRX item = overwriteRecurringAllowanceList.FirstOrDefault(p => p.EMPCODE == TablePayTrxAllowance.EMPCODE.Trim() && p.PAYCODE == TablePayTrxAllowance.PAYCODE.Trim());
                    if (item != null)
                    {
                        Filters.Clear();
                        Filters.Add("ID", TablePayTrxAllowance.ID);

                        Setter.Clear();
                        Setter.Add("AMT_EE", item.AMT_EE);
                        Setter.Add("CV_AMT_EE", item.CV_AMT_EE);
                        Setter.Add("CV_AMT_ER", item.CV_AMT_ER);
                        Setter.Add("FAMOUNT_EE", item.FAMOUNT_EE);
                        Setter.Add("FAMOUNT_ER", item.FAMOUNT_ER);
                        Setter.Add("AMT_ER", 0);
                        Setter.Add("DEPARTMENT", DEPARTMENT);
                        Setter.Add("COSTCENTER", COSTCENTER);
                        Setter.Add("CATEGORY", CATEGORY);
                        Setter.Add("NO", TablePayTrxAllowance.NO);
                        Setter.Add("COMPANY", COMPANYCODE);
                        Setter.Add("CPFREFERENCE", EMPLOYER_CPF_REF);
                        Setter.Add("BATCH_GROUP", BATCH_GROUP);
                        Setter.Add("FREQUENCY", item.FREQUENCY);
                        Setter.Add("RATE", item.RATE);

                        // ID is added to Setter only after the statement is prepared. This way it
                        // is a parameter value for the filter, not a SET column.
                        sb = TablePayTrxAllowance.PrepareUpdateStatement(tablename, Setter, Filters);

                        Setter.Add("ID", TablePayTrxAllowance.ID);
                        TablePayTrxAllowance.ExecutePreparedStatement(sb, Setter);
                        // Removing the item keeps it out of the insert loop below.
                        overwriteRecurringAllowanceList.Remove(item);
                    }
                    TablePayTrxAllowance.MoveNext();
                }
            }

            // Items with no existing row are inserted with AMT_ER 0 and their own NO.
            foreach (DataAccess._P_HTRX item in overwriteRecurringAllowanceList)
            {
                InsertData.Clear();
                InsertData.Add("PERIOD", PERIOD);
                InsertData.Add("CYCLE", CYCLE);
                InsertData.Add("EMPCODE", EMPCODE);
                InsertData.Add("PAYCODE", item.PAYCODE);
                InsertData.Add("NO", item.NO);
                InsertData.Add("TRIAL_RUN", TRIAL_RAN);
                InsertData.Add("TRANSTYPE", "ALLOW");
                InsertData.Add("AMT_ER", 0);
                InsertData.Add("DEPARTMENT", DEPARTMENT);
                InsertData.Add("COSTCENTER", COSTCENTER);
                InsertData.Add("CATEGORY", CATEGORY);
                InsertData.Add("COMPANY", COMPANYCODE);
                InsertData.Add("CPFREFERENCE", EMPLOYER_CPF_REF);
                InsertData.Add("BATCH_GROUP", BATCH_GROUP);
                InsertData.Add("AMT_EE", item.AMT_EE);
                InsertData.Add("CV_AMT_EE", item.CV_AMT_EE);
                InsertData.Add("CV_AMT_ER", item.CV_AMT_ER);
                InsertData.Add("FAMOUNT_EE", item.FAMOUNT_EE);
                InsertData.Add("FAMOUNT_ER", item.FAMOUNT_ER);
                InsertData.Add("FREQUENCY", item.FREQUENCY);
                InsertData.Add("RATE", item.RATE);

                sb = TablePayTrxAllowance.PrepareInsertStatement(tablename, InsertData);

                TablePayTrxAllowance.ExecutePreparedStatement(sb, InsertData);
            }
            // Emptied so the next call starts with no queued overrides.
            overwriteRecurringAllowanceList.Clear();
        }
    }
    public class BackPayParameter
    {
        public string AllowCode { get; set; }
        public string PayCode { get; set; }
        public string CL_Type { get; set; }
        public string TransType { get; set; }
        public string IsDeduct { get; set; }
        public string EmpCode { get; set; }
        public bool IsBackPay { get; set; }
    }

    public class VariableServicePoint
    {
        public string PayCode { get; set; }
        public double Amount { get; set; }
    }

    public class OTAllowance
    {
        public string PayCode { get; set; }
        public string CLType { get; set; }
        public string CpfType { get; set; }
        public double OTRate { get; set; }
        public int OTType { get; set; }
        public string AllowanceCode { get; set; }
        public double Frequency { get; set; }
    }

}
