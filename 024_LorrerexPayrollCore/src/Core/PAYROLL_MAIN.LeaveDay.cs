/*
 * Totals an employee's approved leave for the current pay period by cleave code into day and hour
 * counters held as fields on PAYROLL_MAIN, and stamps each counted leave row with the period and
 * cycle. Get_Leave_Day works out a date window from the period dates and the pay group row, and
 * can first tag open rows for employees whose status is neither AC nor NH. It then loads the
 * matching leave rows and sorts each approved, unstamped row into a category counter. When the
 * reload flags allow, it adds rows already stamped for this period and cycle, skipping those it
 * has just stamped. NPL_OldNewSalaryCheck separately tests an employee progression date against
 * the first day of the period.
 */
using System;
using System.Collections.Generic;
using Lorrerex.PayrollCore.DataAccess;

namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
    {
        /// <summary>
        /// SP_GET_LEAVE_DAY description
        /// Calculates leave days for an employee for the specified period
        /// </summary>
        /// <param name="bIsFromProrateOthers">Whether this is called from prorate others</param>
        /// <returns>Total leave days</returns>
        public double Get_Leave_Day(bool bIsFromProrateOthers = false)
        {
            // One leave record object serves every load below; ClearDataSet is called between
            // loads so earlier rows do not carry over.
            var lvTrx = new _LEAV_TRX(CONNECTIONS, TRANSACTIONS);

            // Reset counters
            _LVCHOUR = 0;
            // The counters are class fields that stay set after the call, so they are zeroed first
            // so that a second call does not add to the totals of the first.
            _LVLHOUR = 0;
            _LVCDAY = 0;
            _LVLDAY = 0;
            _LVDAY = 0;
            _LVHOUR = 0;
            _LVXDAY = 0;
            _LVXHOUR = 0;
            _LVXODAY = 0;
            _LVXOHOUR = 0;

            // SET END DATE & PERIOD START DATE
            var endDate = Com.PERIODENDDATE;
            var startDate = Com.PERIODSTARTDATE;
            var payGrp = "LEAVE";

            // Employees with any status other than AC or NH take their pay group from
            // Com.PAY_GROUP instead of the fixed LEAVE group.
            if (EMPSTATUS != "AC" && EMPSTATUS != "NH")
            {
                payGrp = Com.PAY_GROUP;
            }

            // For the customized company on a semi-monthly run, cycle M covers period start to mid
            // date and cycle E covers mid date to period end.
            if (CUSTOMIZE_COMPANY == "LORREVEX" && IS_SEMI_MTH == "T" && CYCLE == "M")
            {
                startDate = Com.PERIODSTARTDATE;
                endDate = Com.PERIODMIDDATE;
            }

            if (CUSTOMIZE_COMPANY == "LORREVEX" && IS_SEMI_MTH == "T" && CYCLE == "E")
            {
                startDate = Com.PERIODMIDDATE;
                endDate = Com.PERIODENDDATE;
            }

            // Get pay group transaction
            var pgrpTrx = new _PGRP_TRX(CONNECTIONS, TRANSACTIONS);
            // A pay group row for this period overrides the end date, including the LORREVEX
            // semi-monthly end date set just above.
            if (pgrpTrx.LoadByKey(payGrp, PERIOD))
            {
                // Any pay group row found replaces the end date taken from Com.
                endDate = pgrpTrx.END_DATE;
            }

            // For non-LORREVEX semi-monthly M cycles the cut-off is the pay group mid date; if
            // LoadByKey found no row this reads an unloaded record.
            if (IS_SEMI_MTH == "T" && CYCLE == "M" && CUSTOMIZE_COMPANY != "LORREVEX")
            {
                endDate = pgrpTrx.MID_DATE;
            }

            if (EMPSTATUS != "AC" && EMPSTATUS != "NH")
            {
                if (lvTrx != null && lvTrx.RowCount > 0) lvTrx.ClearDataSet();
                // Loads this employee's rows for the leave code from startDate onward, so
                // startDate is used here and in the customized load but not by the other two
                // loads.
                lvTrx.LoadByKeyMoreEqual(_EMPCODE, _CLEAVE_CODE, startDate);
                for (int i = 0; i < lvTrx.RowCount; i++)
                {
                    // Only approved rows with no pay cycle and no pay period get PERIOD and
                    // C_L_TYPE "C"; other rows are left as they are.
                    if (!string.IsNullOrEmpty(lvTrx.APPROVED) && lvTrx.APPROVED == "Y" &&
                        string.IsNullOrEmpty(lvTrx.PAY_CYCLE) && string.IsNullOrEmpty(lvTrx.PAY_PERIOD))
                    {
                        lvTrx.AUTOID = lvTrx.AUTOID;
                        lvTrx.PERIOD = PERIOD;
                        lvTrx.C_L_TYPE = "C";
                        lvTrx.Save(4);
                    }
                    lvTrx.MoveNext();
                }
                if (lvTrx != null && lvTrx.RowCount > 0) lvTrx.ClearDataSet();
            }

            // LOAD EMP LEAVE FOR SPECIFIED PERIOD
            if (CUSTOMIZE_COMPANY == "LORREVEX")
            {
                lvTrx.LoadByKeyLessEqualLORREVEX(_EMPCODE, _CLEAVE_CODE, startDate, endDate);
            }
            else if (bIsFromProrateOthers)
            {
                // Default cut-off, used when the other-code lookup finds no row or returns a blank
                // EFFECTIVE_DATE.
                var ldEffDate = Convert.ToDateTime("2020-04-01");
                if (lvTrx.OtherCodeEffectiveDate(_CLEAVE_CODE))
                {
                    if (lvTrx.GetDataSet != null && lvTrx.GetDataSet.Tables[0] != null)
                    {
                        var dt = lvTrx.GetDataSet.Tables[0];
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // Only the first returned row is read; a non-blank value that is not a
                            // valid date makes Convert.ToDateTime throw a FormatException.
                            var effDate = dt.Rows[0]["EFFECTIVE_DATE"].ToString().Trim();
                            if (effDate != null && effDate != string.Empty)
                            {
                                ldEffDate = Convert.ToDateTime(effDate);
                            }
                        }
                    }
                    // Cleared so the effective-date query rows are not mixed into the leave load
                    // that follows.
                    lvTrx.ClearDataSet();
                }
                lvTrx.LoadByKeyLessEqualForOtherLeaveCode(_EMPCODE, _CLEAVE_CODE, endDate, ldEffDate);
            }
            else
            {
                lvTrx.LoadByKeyLessEqual(_EMPCODE, _CLEAVE_CODE, endDate);
            }

            // Holds AUTOIDs, as strings, of rows stamped in the loop below; the reload passes use
            // it so those rows are not counted a second time.
            var stampedIds = new HashSet<string>();

            for (int i = 0; i < lvTrx.RowCount; i++)
            {
                // Counts only approved rows with no pay cycle and no pay period, so rows already
                // tied to a pay run are left to the reload passes.
                if (!string.IsNullOrEmpty(lvTrx.APPROVED) && lvTrx.APPROVED == "Y" &&
                    string.IsNullOrEmpty(lvTrx.PAY_CYCLE) && string.IsNullOrEmpty(lvTrx.PAY_PERIOD))
                {
                    if (lvTrx.C_L_TYPE == "C")
                    {
                        _LVCDAY += lvTrx.DAY;
                        _LVCHOUR += lvTrx.HOUR;
                    }
                    else if (lvTrx.C_L_TYPE == "N")
                    {
                        _LVXDAY += lvTrx.DAY;
                        _LVXHOUR += lvTrx.HOUR;
                    }
                    else if (lvTrx.C_L_TYPE == "O")
                    {
                        _LVXODAY += lvTrx.DAY;
                        _LVXOHOUR += lvTrx.HOUR;
                    }
                    else if (lvTrx.C_L_TYPE == "L")
                    {
                        _LVLDAY += lvTrx.DAY;
                        _LVLHOUR += lvTrx.HOUR;
                    }
                    // The overall totals take every qualifying row, including types X, blank or
                    // any other, which reach no category counter.
                    _LVDAY += lvTrx.DAY;
                    _LVHOUR += lvTrx.HOUR;

                    lvTrx.AUTOID = lvTrx.AUTOID;
                    // Rows with a blank or X type keep empty period and cycle, so they still meet
                    // the unstamped filter on a later load.
                    lvTrx.PAY_PERIOD = (!string.IsNullOrEmpty(lvTrx.C_L_TYPE) && lvTrx.C_L_TYPE != "X") 
                        ? PERIOD : string.Empty;
                    lvTrx.PAY_CYCLE = (!string.IsNullOrEmpty(lvTrx.C_L_TYPE) && lvTrx.C_L_TYPE != "X") 
                        ? CYCLE : string.Empty;
                    stampedIds.Add(Convert.ToString(lvTrx.AUTOID));
                    lvTrx.Save(1);
                }
                lvTrx.MoveNext();
            }

            // String compare; any value other than "1" goes to the _KEEP_USER_NPL branch.
            if (ReprocessWithLeavTrx == "1")
            {
                // Runs only when _RECALC is false and _RELOADBASIC is true.
                if (!_RECALC && _RELOADBASIC)
                {
                    if (lvTrx != null && lvTrx.RowCount > 0) lvTrx.ClearDataSet();
                    if (lvTrx.LoadByKeyLessEqualAndPeriod(_EMPCODE, _CLEAVE_CODE, endDate, PERIOD, CYCLE))
                    {
                        for (int i = 0; i < lvTrx.RowCount; i++)
                        {
                            // This pass takes approved rows that already carry a pay cycle and
                            // period; any type other than N, O or L goes to the C counters,
                            // whereas the first loop adds only type C there.
                            if (!string.IsNullOrEmpty(lvTrx.APPROVED) && lvTrx.APPROVED == "Y" &&
                                !string.IsNullOrEmpty(lvTrx.PAY_CYCLE) && !string.IsNullOrEmpty(lvTrx.PAY_PERIOD) &&
                                !stampedIds.Contains(Convert.ToString(lvTrx.AUTOID)))
                            {
                                if (lvTrx.C_L_TYPE == "N")
                                {
                                    _LVXDAY += lvTrx.DAY;
                                    _LVXHOUR += lvTrx.HOUR;
                                }
                                else if (lvTrx.C_L_TYPE == "O")
                                {
                                    _LVXODAY += lvTrx.DAY;
                                    _LVXOHOUR += lvTrx.HOUR;
                                }
                                else if (lvTrx.C_L_TYPE == "L")
                                {
                                    _LVLDAY += lvTrx.DAY;
                                    _LVLHOUR += lvTrx.HOUR;
                                }
                                else
                                {
                                    _LVCDAY += lvTrx.DAY;
                                    _LVCHOUR += lvTrx.HOUR;
                                }

                                _LVDAY += lvTrx.DAY;
                                _LVHOUR += lvTrx.HOUR;
                                lvTrx.AUTOID = lvTrx.AUTOID;
                                // Unlike the first loop, the period and cycle are written whatever
                                // the row type.
                                lvTrx.PAY_PERIOD = PERIOD;
                                lvTrx.PAY_CYCLE = CYCLE;
                                lvTrx.Save(1);
                            }
                            lvTrx.MoveNext();
                        }
                    }
                }
            }
            else if (!_KEEP_USER_NPL) // ORIGINAL PAYROLL PROCESSING
            {
                if (!_RECALC && _RELOADBASIC)
                {
                    if (lvTrx != null && lvTrx.RowCount > 0) lvTrx.ClearDataSet();
                    if (lvTrx.LoadByKeyLessEqualAndPeriod(_EMPCODE, _CLEAVE_CODE, endDate, PERIOD, CYCLE))
                    {
                        for (int i = 0; i < lvTrx.RowCount; i++)
                        {
                            if (!string.IsNullOrEmpty(lvTrx.APPROVED) && lvTrx.APPROVED == "Y" &&
                                !string.IsNullOrEmpty(lvTrx.PAY_CYCLE) && !string.IsNullOrEmpty(lvTrx.PAY_PERIOD) &&
                                !stampedIds.Contains(Convert.ToString(lvTrx.AUTOID)))
                            {
                                if (lvTrx.C_L_TYPE == "N")
                                {
                                    _LVXDAY += lvTrx.DAY;
                                    _LVXHOUR += lvTrx.HOUR;
                                }
                                else if (lvTrx.C_L_TYPE == "O")
                                {
                                    _LVXODAY += lvTrx.DAY;
                                    _LVXOHOUR += lvTrx.HOUR;
                                }
                                else if (lvTrx.C_L_TYPE == "L")
                                {
                                    _LVLDAY += lvTrx.DAY;
                                    _LVLHOUR += lvTrx.HOUR;
                                }
                                else
                                {
                                    _LVCDAY += lvTrx.DAY;
                                    _LVCHOUR += lvTrx.HOUR;
                                }

                                _LVDAY += lvTrx.DAY;
                                _LVHOUR += lvTrx.HOUR;
                                lvTrx.AUTOID = lvTrx.AUTOID;
                                lvTrx.PAY_PERIOD = PERIOD;
                                lvTrx.PAY_CYCLE = CYCLE;
                                lvTrx.Save(1);
                            }
                            lvTrx.MoveNext();
                        }
                    }
                }
            }

            lvTrx = null;
            // Days and hours are summed into one number; for example 2 days and 4 hours return 6,
            // while the separate totals remain in the fields.
            return _LVDAY + _LVHOUR;
        }

        /// <summary>
        /// Gets NPL old new salary check
        /// </summary>
        private bool NPL_OldNewSalaryCheck()
        {
            // Stays false when no progression row is found for the employee and period.
            bool llFlag = false;
            var lEmpPros = new _EMP_PROS(CONNECTIONS, TRANSACTIONS);
            // Takes the first four characters of PERIOD as the year and the next two as the month,
            // so PERIOD needs at least six characters or Substring throws
            // ArgumentOutOfRangeException.
            var ldPeriodStart = lib.ResetDateTime(PERIOD.Substring(4, 2), "01", PERIOD.Substring(0, 4));

            if (lEmpPros.LoadByKeyNPLLCheck(EMPCODE, PERIOD))
            {
                // Returns true only when a row is loaded and lib.MonthDateDiff gives a nonzero
                // value between PROGRESSION_DATE and the first day of the period.
                if (lib.MonthDateDiff(lEmpPros.PROGRESSION_DATE, ldPeriodStart) != 0)
                {
                    llFlag = true;
                }
            }

            lEmpPros = null;
            return llFlag;
        }
    }
}
