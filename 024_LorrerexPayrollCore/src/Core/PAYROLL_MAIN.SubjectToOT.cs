/*
 * Builds the per-employee shift and allowance totals that later payroll steps use as overtime,
 * no-pay-leave, group, rest-day, SOCSO and CPF wage bases. getTotalShiftSubj_toOT and
 * getTotalAllowSubj_toOT walk the current period's shift and allowance transaction rows, classify
 * each row by its parameter flags and add its amount into many shared fields of PAYROLL_MAIN,
 * returning only the overtime share. getSpecialAllwSubj_toOT and GetResult choose the @$OTADJU
 * adjustment amount and record in OTADJUSTMENT how it was chosen. The GetMIDMonthNPL_AMOUNT
 * overloads, which do nothing when CYCLE is "M", add amounts from other cycles of the same period
 * or from the employee's allowance master. Most accumulators are updated with +=, so any field
 * these methods do not zero must be reset by the caller before a new employee or run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;
using Lorrerex.PayrollScript.Core;



namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
    {
        /// <summary>
        /// Recalculates and saves each shift-fee transaction row of the current period, cycle,
        /// employee and trial flag, then routes the row's employee amount into the shared totals
        /// that its _PPARA_SF parameters flag. Only amounts flagged IS_OT go into the return value;
        /// the SOCSO, rest-day, CPF, NPL and group totals change as side effects and are added to,
        /// not reset.
        /// </summary>
        protected double getTotalShiftSubj_toOT()
        {
            // SM is a shared field: it is built here for the formula lookups in the loop and set
            // to null before returning.
            SM = new SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            double nAmount = 0.0;

            // Get TRX_SF Amount
            _P_DTRXSF TableTrxSF = new _P_DTRXSF(CONNECTIONS, TRANSACTIONS);
            _PPARA_SF TablePParaSF = new _PPARA_SF(CONNECTIONS, TRANSACTIONS);
            // With no matching rows the method returns 0 and leaves every shared total unchanged.
            if (TableTrxSF.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                // The table works as a cursor: Rewind puts it on the first row, and the MoveNext
                // at the end of the loop body must run once per pass so the cursor stays in step
                // with the counter i.
                TableTrxSF.Rewind();
                for (int i = 0; i < TableTrxSF.RowCount; i++)
                {
                    // With scripting on, a formula result of exactly 0 counts as no result and the
                    // amount falls back to FREQUENCY * RATE, just as with scripting off; for
                    // example FREQUENCY 3 and RATE 25.5 give 76.5.
                    if (_SCRIPT_RUN)
                    {
                        double nAmt = SM.GetValueFromFormulaCode(TableTrxSF.PAYCODE.Trim(), EMPCODE, PERIOD, CYCLE);
                        if (nAmt != 0)
                            TableTrxSF.AMT_EE = nAmt;
                        else
                            TableTrxSF.AMT_EE = TableTrxSF.FREQUENCY * TableTrxSF.RATE;
                    }
                    else
                        TableTrxSF.AMT_EE = TableTrxSF.FREQUENCY * TableTrxSF.RATE;

                    lib = new Library();
                    // The amount is rounded to 8 decimal places first and then to 2, so the value
                    // saved and the value summed below are the same two-decimal figure.
                    TableTrxSF.AMT_EE = lib.FltRound(lib.FltRound(TableTrxSF.AMT_EE, 8), 2);

                    TableTrxSF.ID = TableTrxSF.ID;
                    TableTrxSF.PERIOD = TableTrxSF.PERIOD;
                    TableTrxSF.CYCLE = TableTrxSF.CYCLE;
                    TableTrxSF.EMPCODE = TableTrxSF.EMPCODE;
                    TableTrxSF.NO = TableTrxSF.NO;
                    TableTrxSF.PAYCODE = TableTrxSF.PAYCODE;
                    TableTrxSF.SCURR_CODE = TableTrxSF.SCURR_CODE;
                    TableTrxSF.AMT_ER = TableTrxSF.AMT_ER;
                    TableTrxSF.DEPARTMENT = TableTrxSF.DEPARTMENT;
                    TableTrxSF.COSTCENTER = TableTrxSF.COSTCENTER;
                    TableTrxSF.CATEGORY = TableTrxSF.CATEGORY;
                    TableTrxSF.COMPANY = TableTrxSF.COMPANY;
                    TableTrxSF.TRANSTYPE = TableTrxSF.TRANSTYPE;
                    // Of the fields written back here, CPFREFERENCE and BATCH_GROUP (below) take
                    // new values from the run's employer CPF reference and batch group.
                    TableTrxSF.CPFREFERENCE = _EMPLOYER_CPF_REF;
                    TableTrxSF.CPFTYPE = TableTrxSF.CPFTYPE;
                    TableTrxSF.FCURR_CODE = TableTrxSF.FCURR_CODE;
                    TableTrxSF.EXCHANGE_RATE = TableTrxSF.EXCHANGE_RATE;
                    TableTrxSF.FAMOUNT_EE = TableTrxSF.FAMOUNT_EE;
                    TableTrxSF.FAMOUNT_ER = TableTrxSF.FAMOUNT_ER;
                    TableTrxSF.FREQUENCY = TableTrxSF.FREQUENCY;
                    TableTrxSF.RATE = TableTrxSF.RATE;
                    TableTrxSF.FACTOR = TableTrxSF.FACTOR;
                    TableTrxSF.OT_TYPE = TableTrxSF.OT_TYPE;
                    TableTrxSF.DESCR = TableTrxSF.DESCR;
                    TableTrxSF.DAY = TableTrxSF.DAY;
                    TableTrxSF.HOUR = TableTrxSF.HOUR;
                    TableTrxSF.HOURLYRATE = TableTrxSF.HOURLYRATE;
                    TableTrxSF.DAILYRATE = TableTrxSF.DAILYRATE;
                    TableTrxSF.DAILYAMT = TableTrxSF.DAILYAMT;
                    TableTrxSF.HOURLYAMT = TableTrxSF.HOURLYAMT;
                    TableTrxSF.CV_AMT_EE = TableTrxSF.CV_AMT_EE;
                    TableTrxSF.CV_AMT_ER = TableTrxSF.CV_AMT_ER;
                    TableTrxSF.BATCH_GROUP = _BATCH_GROUP;
                    // The trial flag is stored on the row as the string "T" or "F".
                    if (TRIAL_RUN)
                        TableTrxSF.TRIAL_RUN = "T";
                    else
                        TableTrxSF.TRIAL_RUN = "F";
                    // The row is saved with its recalculated amount before classification, so the
                    // saved amount and the amount added to the totals below always match.
                    TableTrxSF.Save(0);

                    // Clearing first keeps the parameter data of the previous row from remaining
                    // in the table when this row's lookup is made.
                    TablePParaSF.ClearDataSet();
                    // Parameters are keyed by the employee's PROFILECODE plus the row's NO and
                    // PAYCODE; a row with no parameter record is still saved but adds to no total,
                    // not even the returned overtime amount.
                    if (TablePParaSF.LoadByKey(PROFILECODE, TableTrxSF.NO, TableTrxSF.PAYCODE))
                    {
                        // Only IS_OT rows reach the return value; every other flag below writes to
                        // a shared field.
                        if (TablePParaSF.IS_OT == "T")
                            nAmount += TableTrxSF.AMT_EE;

                        if (TablePParaSF.IS_SOCSO == "T")
                            NMSOWAGE += TableTrxSF.AMT_EE;

                        // A rest-day item that is also flagged as a group item goes only to
                        // TOTALSHIFTSUBJ_GRP (below), not to TotalShiftRD.
                        if (TablePParaSF.IS_RD == "T" && TablePParaSF.IS_GRP != "T")
                            TotalShiftRD += TableTrxSF.AMT_EE;

                        // CPF classes apply only when ISCPF is set: "O" counts as ordinary wage,
                        // "A" as additional wage, both also counting in CPFWAGE, and any other
                        // value, including an empty one, goes to NONCPFWAGE.
                        if (ISCPF)
                        {
                            if (TablePParaSF.IS_FUND == "O")
                            {
                                CPFWAGE += TableTrxSF.AMT_EE;
                                CPFORDWAGE += TableTrxSF.AMT_EE;
                            }
                            else if (TablePParaSF.IS_FUND == "A")
                            {
                                CPFAWWAGE += TableTrxSF.AMT_EE;
                                CPFWAGE += TableTrxSF.AMT_EE;
                            }
                            else
                                NONCPFWAGE += TableTrxSF.AMT_EE;
                        }

                        // The NPL and group flags are tested independently, so one row can add to
                        // several totals at once.
                        if (TablePParaSF.IS_NPL == "T")
                            ALLOWANCESUBNPL += TableTrxSF.AMT_EE;

                        if (TablePParaSF.IS_GRP == "T")
                            TOTALSHIFTSUBJ_GRP += TableTrxSF.AMT_EE;
                    }

                    // Moving the cursor here, after all flags are handled, keeps each row's fields
                    // readable for the whole pass.
                    TableTrxSF.MoveNext();
                }
            }

            SM = null;

            // For example, two rows of 100 and 40 where only the first is flagged IS_OT return
            // 100, while both may still add to other totals.
            return nAmount;
        }

        /// <summary>
        /// Returns the @$OTADJU adjustment for the current month, taken from the first of the
        /// employee's @$OTADJU allowance rows that is undated or whose date range covers the month,
        /// and sets OTADJUSTMENT to 0, 1 or 2 to record how the value was found.
        /// </summary>
        protected double getSpecialAllwSubj_toOT()
        {
            // Months are turned into one integer, year * 12 + month, so ranges can be compared
            // across year ends: December of year Y gives Y*12+12 and January of Y+1 gives Y*12+13.
            int nCurrYearMonth = ((NYEAR * 12) + NMONTH);
            // OTADJUSTMENT stays 0 only when no row is used or a row's pay setting does not match
            // the cycle; GetResult sets it to 1 or 2.
            OTADJUSTMENT = 0;
            double result = 0.0;

            _EMP_ALW TableEmpAllw = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);

            // Get Special Allw Subj to OT list

            if (TableEmpAllw.LoadByKey(EMPCODE, "@$OTADJU"))
            {
                // Rows are visited from the first; the loop stops at the first row that is undated
                // or in range.
                TableEmpAllw.Rewind();
                for (int i = 0; i < TableEmpAllw.RowCount; i++)
                {
                    // The start and end month indices use the same year * 12 + month form as
                    // nCurrYearMonth, so the range test below is a plain integer comparison.
                    int nStart = TableEmpAllw.STARTDATE.Month + (TableEmpAllw.STARTDATE.Year * 12);
                    int nEnd = TableEmpAllw.ENDDATE.Month + (TableEmpAllw.ENDDATE.Year * 12);

                    // Both dates in January 1900 mark a row with no effective range, which applies
                    // in every month. A row paid monthly ("T") counts only in cycle "E" and one
                    // not paid monthly ("F") only in cycle "M"; any other pair leaves the result
                    // at 0.
                    if (TableEmpAllw.STARTDATE.Month == 1 && TableEmpAllw.STARTDATE.Year == 1900 && TableEmpAllw.ENDDATE.Month == 1 && TableEmpAllw.ENDDATE.Year == 1900)
                    {
                        // Emp Allowance - OTADJU with no effective date 
                        if (TableEmpAllw.IS_PAY_MONTHLY == "T" && CYCLE == "E")
                            result = GetResult(TableEmpAllw.AMT);
                        else if (TableEmpAllw.IS_PAY_MONTHLY == "F" && CYCLE == "M")
                            result = GetResult(TableEmpAllw.AMT);
                        // The break runs even when the pay setting did not match the cycle, so
                        // later rows are never read once an undated row is met.
                        break;
                    }
                    else if (nStart <= nCurrYearMonth && nEnd >= nCurrYearMonth)
                    {
                        // Emp Allowance - OTADJU has effective date 
                        if (TableEmpAllw.IS_PAY_MONTHLY == "T" && CYCLE == "E")
                            result = GetResult(TableEmpAllw.AMT);
                        else if (TableEmpAllw.IS_PAY_MONTHLY == "F" && CYCLE == "M")
                            result = GetResult(TableEmpAllw.AMT);
                        // An in-range row ends the search the same way, whether or not its pay
                        // setting matched the cycle.
                        break;
                    }


                    // Only rows whose range misses the current month reach this MoveNext and let
                    // the search go on.
                    TableEmpAllw.MoveNext();
                }
            }

            return result;
        }

        /// <summary>
        /// Chooses between the formula-driven adjustment and the employee's own amount: if the
        /// @$OTADJU allowance has a non-empty formula code for the period's year, OTADJUSTMENT
        /// becomes 2 and NOTADJUST, a shared field set elsewhere, is returned; otherwise
        /// OTADJUSTMENT becomes 1 and EMPAMT is returned unchanged.
        /// </summary>
        protected double GetResult(double EMPAMT)
        {
            double result = 0.00;
            AllowanceDAL ALLW_DAL = new AllowanceDAL(); Allowance ALLW_BO = new Allowance();
            // DbConnect carries the shared connection and transaction, so the allowance lookup
            // runs inside the same transaction as the rest of the payroll run.
            DbConnect DbConn = new DbConnect();

            DbConn.dbConn = CONNECTIONS;
            DbConn.dbTrans = TRANSACTIONS;
            ALLW_BO.Code = "@$OTADJU";
            // The year is the first four characters of PERIOD; a PERIOD shorter than four
            // characters makes Substring throw ArgumentOutOfRangeException.
            ALLW_BO.Period.Year = PERIOD.Substring(0, 4);
            bool findAllowance = false;

            findAllowance = ALLW_DAL.LoadFormulaCodeByCodeAndYear(ref ALLW_BO, DbConn);

            // A failed lookup and a found allowance with an empty formula code both take the
            // employee-amount branch.
            if (findAllowance && ALLW_BO.FormulaCode != "")
            {
                OTADJUSTMENT = 2;
                result = NOTADJUST;
            }
            else
            {
                OTADJUSTMENT = 1;
                result = EMPAMT;
            }

            return result;
        }
        /// <summary>
        /// Walks the employee's allowance transaction rows for the current period, cycle and trial
        /// flag, looks up each pay code's flags for the period's year, and returns the amount
        /// subject to overtime. Alongside that it builds union, CPF, SOCSO, rest-day, gross-rate,
        /// NPL, group and salary-component totals in shared fields; when CYCLE is "S", or CUSTOMID
        /// is "MIDMTH", amounts from other cycles of the period are then added through
        /// GetMIDMonthNPL_AMOUNT.
        /// </summary>
        protected double getTotalAllowSubj_toOT()
        {
            double total_allow_amt = 0.0;
            // Only these totals start from zero here; CPFWAGE, NMSOWAGE, ALLOWANCESUBNPL,
            // ALLOWANCESUBGRP, TotalAllowRD, NONCPFWAGE, NTSDFWAGE and the SalaryComponent fields
            // keep whatever getTotalShiftSubj_toOT or earlier steps added.
            NUNIONWAGE = 0;
            NALLOWWAGE = 0;
            ISGROSS = false;
            NTOTALCPFALLW = 0;
            NBONUSUNIONWAGE = 0;
            AllowanceDAL ALLW_DAL = new AllowanceDAL();
            dGrossRateAllowance = 0;
            DbConnect DbConn = new DbConnect();
            DbConn.dbConn = CONNECTIONS;
            DbConn.dbTrans = TRANSACTIONS;
            // The three _L totals collect amounts whose OT_TYPE is "L", kept apart from the main
            // totals.
            SubjectToNoPayLeave_L = 0;
            SubjectToOverTime_L = 0;
            SubJectToGrp_L = 0;

            // Get Emp Allowance
            _P_DTRXAW TableTrxAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            if (TableTrxAW.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                // The loop reads RowCount rows and advances with the MoveNext at its end; a
                // skipped row must also call MoveNext so the cursor and i stay together.
                for (int i = 0; i < TableTrxAW.RowCount; i++)
                {
                    // A new business object for each row keeps one pay code's flags from carrying
                    // over to the next when a lookup leaves fields unset.
                    Allowance ALLW_BO = new Allowance();
                    // The trimmed pay code is written back to the row, which is why the later
                    // comparison with "NWC" without Trim still matches a padded code.
                    TableTrxAW.PAYCODE = TableTrxAW.PAYCODE.Trim();
                    ALLW_BO.Code = TableTrxAW.PAYCODE;
                    ALLW_BO.Period.Year = PERIOD.Substring(0, 4);
                    // The customising company goes along with the code and year, so the flag
                    // lookup can depend on it.
                    ALLW_BO.CustomizeCompany = CUSTOMIZE_COMPANY;

                    // A pay code whose flags cannot be loaded adds to no total but the row is
                    // still passed by the MoveNext at the bottom.
                    if (ALLW_DAL.LoadIsNpItemIsProrateIsOtIsFundIsVolIsNplIsGrpIsPcbIsGrossbyCodeAndYear(ref ALLW_BO, DbConn))
                    {
                        // A "T" NPItem skips every classification below; MoveNext is called before
                        // continue because continue would otherwise leave the cursor on this row.
                        if (ALLW_BO.NPItem == "T")
                        {
                            TableTrxAW.MoveNext();
                            continue;
                        }

                        // Prorated items feed the union wage, with rows numbered -1 going to the
                        // bonus union wage instead.
                        if (ALLW_BO.isProRate == "T")
                        {
                            if (TableTrxAW.NO == -1)
                                NBONUSUNIONWAGE += TableTrxAW.AMT_EE;
                            else
                                NUNIONWAGE += TableTrxAW.AMT_EE;
                        }


                        if (ALLW_BO.OT == "T")
                        {
                            // For "NWC" or when fixed overtime is on, the amount comes from
                            // GetFixAllowEmp for this code, row number and amount rather than the
                            // raw AMT_EE; rows of OT_TYPE "L" then go to SubjectToOverTime_L
                            // instead of the returned total.
                            if (TableTrxAW.PAYCODE.Trim() == "NWC" || Is_Fix_OT == "T")
                            {
                                if (TableTrxAW.OT_TYPE == "L")
                                {
                                    SubjectToOverTime_L += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO,TableTrxAW.AMT_EE);

                                }
                                else
                                {
                                    total_allow_amt += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                    // For the FLEX company a row with empty OT_TYPE adds the fixed
                                    // amount to the returned total and also its raw AMT_EE to
                                    // SubjectToOverTime_L.
                                    if (CUSTOMIZE_COMPANY == "FLEX" && TableTrxAW.OT_TYPE == "")
                                        SubjectToOverTime_L += TableTrxAW.AMT_EE;
                                }
                            }
                            else
                                total_allow_amt += TableTrxAW.AMT_EE;
                        }
                        // Rest-day items also flagged as group items are left out of TotalAllowRD,
                        // matching the shift rule in getTotalShiftSubj_toOT.
                        if (ALLW_BO.ISRD == "T" && ALLW_BO.GRP != "T")
                        {
                            if (TableTrxAW.PAYCODE == "NWC" || Is_Fix_OT == "T")
                            {
                                TotalAllowRD += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                            }
                            else
                                TotalAllowRD += TableTrxAW.AMT_EE;
                        }

                        // The gross-rate total sums the row's RATE, not its amount.
                        if (ALLW_BO.IsGRHR == "T")
                            dGrossRateAllowance += TableTrxAW.RATE;

                        if (ISCPF)
                        {
                            // Inside the ISCPF block, pay codes flagged PCB add their amount to
                            // NMSOWAGE.
                            if (ALLW_BO.PCB == "T")
                            {
                                NMSOWAGE += TableTrxAW.AMT_EE;
                            }
                            // NTOTALCPFALLW takes positive amounts of codes starting with "@$"
                            // and, for Gross "A" items, the absolute value of negative amounts;
                            // for example AMT_EE -50 on a Gross "A" code adds 50. The length check
                            // keeps Substring from throwing on one-character codes.
                            if ((TableTrxAW.AMT_EE > 0) &&
                                (TableTrxAW.PAYCODE.Length >= 2) &&
                                (TableTrxAW.PAYCODE.Substring(0, 2) == "@$"))
                            {
                                NTOTALCPFALLW += TableTrxAW.AMT_EE;
                            }
                            else if (ALLW_BO.Gross == "A" && TableTrxAW.AMT_EE < 0)
                                NTOTALCPFALLW += Math.Abs(TableTrxAW.AMT_EE);

                            // Ordinary ("O") and additional ("A") wages both also count in
                            // CPFWAGE; any other Fund value adds to NONCPFWAGE only when the
                            // amount is positive, unlike the shift path, which adds regardless of
                            // sign.
                            if (ALLW_BO.Fund == "O")
                            {
                                CPFWAGE += TableTrxAW.AMT_EE;
                                CPFORDWAGE += TableTrxAW.AMT_EE;
                            }
                            else if (ALLW_BO.Fund == "A")
                            {
                                CPFAWWAGE += TableTrxAW.AMT_EE;
                                CPFWAGE += TableTrxAW.AMT_EE;
                            }
                            else if (TableTrxAW.AMT_EE > 0)
                                NONCPFWAGE += TableTrxAW.AMT_EE;

                            // A Fund "N" item flagged VOL adds to NTSDFWAGE as well as to
                            // NONCPFWAGE when positive.
                            if ((ALLW_BO.Fund == "N") && (ALLW_BO.VOL == "T"))
                            {
                                NTSDFWAGE += TableTrxAW.AMT_EE;
                            }
                        }

                        if (ISNPL)
                        {
                            // With fixed NPL on, amounts come from GetFixAllowEmp and OT_TYPE "L"
                            // rows go to SubjectToNoPayLeave_L; with it off, ALLOWANCESUBNPL is
                            // assigned Fixed.ProratedAmountSubjecToNPL rather than added to, so
                            // each NPL row sets it to that same value.
                            if (ALLW_BO.NPL == "T")
                            {
                                if (_IS_FIX_NPL == "T")
                                {
                                    if (TableTrxAW.OT_TYPE == "L")
                                        SubjectToNoPayLeave_L += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                    else
                                    {
                                        ALLOWANCESUBNPL += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                        if (CUSTOMIZE_COMPANY == "FLEX" && TableTrxAW.OT_TYPE == "")
                                            SubjectToNoPayLeave_L += TableTrxAW.AMT_EE;
                                    }

                                }
                                else
                                    ALLOWANCESUBNPL = Fixed.ProratedAmountSubjecToNPL; // according to new calculation
                            }
                            // The NPL salary-component totals are built only when ISNPL is set,
                            // and this block tests IS_FIX_NPL where the one above tests
                            // _IS_FIX_NPL.
                            if (ALLW_BO.Is_SalaryComponent == "1")
                            {
                                if (IS_FIX_NPL != "T")
                                {
                                    if (TableTrxAW.OT_TYPE == "L")
                                        SalaryComponentLeave_L += TableTrxAW.AMT_EE;
                                    else
                                        SalaryComponentLeave += TableTrxAW.AMT_EE;
                                }
                                else
                                {
                                    if (TableTrxAW.OT_TYPE == "L")
                                        SalaryComponentLeave_L += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                    else
                                        SalaryComponentLeave += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO,TableTrxAW.AMT_EE);
                                }
                                
                            }

                        }

                        // The overtime salary-component totals are built whether or not ISNPL is
                        // set, using the raw amount unless fixed overtime is on.
                        if (ALLW_BO.Is_SalaryComponent == "1")
                        {
                            if (Is_Fix_OT != "T")
                            {
                                if (TableTrxAW.OT_TYPE == "L")
                                    SalaryComponentOverTime_L += TableTrxAW.AMT_EE;
                                else
                                    SalaryComponentOverTime += TableTrxAW.AMT_EE;
                            }
                            else
                            {
                                if (TableTrxAW.OT_TYPE == "L")
                                    SalaryComponentOverTime_L += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                else
                                    SalaryComponentOverTime += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                            }
                           
                        }

                        // The group salary-component totals follow the same pattern but depend on
                        // IS_FIX_GRP.
                        if (ALLW_BO.Is_SalaryComponent == "1")
                        {
                            if (IS_FIX_GRP != "T")
                            {
                                if (TableTrxAW.OT_TYPE == "L")
                                    SalaryComponentGrp_L += TableTrxAW.AMT_EE;
                                else
                                    SalaryComponentGrp += TableTrxAW.AMT_EE;
                            }
                            else
                            {
                                if (TableTrxAW.OT_TYPE == "L")
                                    SalaryComponentGrp_L += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                else
                                    SalaryComponentGrp += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                            }
                           
                        }


                        // The group total for GRP items depends on _IS_FIX_GRP; with it off, every
                        // GRP row adds its raw amount to ALLOWANCESUBGRP whatever its OT_TYPE.
                        if (ALLW_BO.GRP == "T")
                        {
                            if (_IS_FIX_GRP == "T")
                            {
                                if (TableTrxAW.OT_TYPE == "L")
                                    SubJectToGrp_L += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                else
                                {
                                    ALLOWANCESUBGRP += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                    if (CUSTOMIZE_COMPANY == "FLEX" && TableTrxAW.OT_TYPE == "")
                                        SubJectToGrp_L += TableTrxAW.AMT_EE;

                                }
                            }
                            else
                                ALLOWANCESUBGRP += TableTrxAW.AMT_EE;

                        }
                    }

                    // Every row that was not skipped above reaches this single MoveNext.
                    TableTrxAW.MoveNext();
                }
            }


            // For cycle "S" the fixed overtime amount from other cycles is added to the result.
            // For CUSTOMID "MIDMTH" the call runs only for its side effects and its return is
            // dropped, and it does nothing when CYCLE is "M". Either call zeroes and rebuilds the
            // three _L totals built in the loop above.
            if (CYCLE == "S")
                total_allow_amt = total_allow_amt + GetMIDMonthNPL_AMOUNT("S");
            else if (CUSTOMID == "MIDMTH")
                GetMIDMonthNPL_AMOUNT("M");




            return total_allow_amt;
        }
        /// <summary>
        /// Adds to the shared NPL, overtime, group and salary-component totals the fixed amounts
        /// found in other cycles of the same period, and returns the fixed overtime amount found
        /// (ABCDEF_AMT). CYCLE1 selects the mode: "M" looks only at cycle "M" rows and only for
        /// NPL, while any other value looks at "E" and "M" rows for NPL, overtime and group. When
        /// no other-cycle data is found, the employee's allowance master is used instead.
        /// </summary>
        protected double GetMIDMonthNPL_AMOUNT(string CYCLE1)
        {

            // This early return comes before the resets below, so in cycle "M" the _L totals are
            // left as they were.
            if (CYCLE == "M")
                return 0.00;


            // These three totals start again from zero here even when the caller already added to
            // them.
            SubjectToNoPayLeave_L = 0;
            SubjectToOverTime_L = 0;
            SubJectToGrp_L = 0;
            double ABCDEF_AMT = 0;
            // foundconifg records whether any other-cycle data was found; while it stays false the
            // allowance-master path below runs.
            bool foundconifg = false;

            _P_DTRXAW TableTrxAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            _ALLOWNCE TableAlw = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);

            // Rows are loaded for the employee, period and trial flag across all cycles; the loop
            // expects rows of this employee and period to come first and stops at the first row of
            // another employee or period.
            if (TableTrxAW.LoadByKey(EMPCODE, PERIOD, TRIAL_RAN))
            {
                TableTrxAW.Rewind();
                for (int i = 0; i < TableTrxAW.RowCount; i++)
                {
                    if (TableTrxAW.EMPCODE.Trim() == EMPCODE)
                    {
                        if (TableTrxAW.PERIOD == PERIOD)
                        {
                            // Rows of the current cycle are skipped because the caller's own loop
                            // already counts them.
                            if (TableTrxAW.CYCLE == CYCLE)
                            { }
                            else
                            {
                                // For the FLEX company the first row from another cycle ends the
                                // scan without setting foundconifg, so FLEX always falls through
                                // to the allowance-master path.
                                if (CUSTOMIZE_COMPANY == "FLEX")
                                {
                                    break;
                                }
                                else
                                {
                                    // In "M" mode only cycle "M" rows count, and only their NPL
                                    // share is added.
                                    if (CYCLE1 == "M")
                                    {
                                        if (TableTrxAW.CYCLE == "M")
                                        {
                                            // foundconifg is set as soon as a matching cycle row
                                            // exists, even when the allowance lookup that follows
                                            // fails.
                                            foundconifg = true;
                                            if (TableAlw != null)
                                                if (TableAlw.RowCount > 0)
                                                    TableAlw.ClearDataSet();
                                            // The allowance table is cleared before each lookup so
                                            // its flags belong only to this row's pay code and the
                                            // period's year.
                                            if (TableAlw.LoadByKey(TableTrxAW.PAYCODE, PERIOD.Substring(0, 4)))
                                            {
                                                if (TableAlw.IS_NPL == "T")
                                                {
                                                    ALLOWANCESUBNPL += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE); // Updated NPL Fixed - 21/07/2022
                                                }

                                            }


                                        }
                                    }
                                    else if (TableTrxAW.CYCLE == "E" || TableTrxAW.CYCLE == "M")
                                    {


                                        // In any other mode rows from cycles "E" and "M" count.
                                        foundconifg = true;
                                        if (TableAlw != null)
                                            if (TableAlw.RowCount > 0)
                                                TableAlw.ClearDataSet();

                                        if (TableAlw.LoadByKey(TableTrxAW.PAYCODE, PERIOD.Substring(0, 4)))
                                        {

                                            if (TableAlw.IS_NPL == "T")
                                            {
                                                ALLOWANCESUBNPL += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE); // Updated NPL Fixed - 21/07/2022
                                            }
                                            // Overtime amounts are gathered into the return value
                                            // only when fixed overtime is on.
                                            if (TableAlw.IS_OT == "T" && Is_Fix_OT == "T")
                                            {

                                                ABCDEF_AMT += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                            }

                                            if (TableAlw.IS_GRP == "T" && _IS_FIX_GRP == "T")
                                            {

                                                // Group amounts are taken only from rows whose
                                                // OT_TYPE is "C" or empty.
                                                if (TableTrxAW.OT_TYPE == "C" || TableTrxAW.OT_TYPE == "") //Updated GRP FIXED
                                                {
                                                    ALLOWANCESUBGRP += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                                }


                                            }
                                        }

                                    }

                                }

                            }
                        }
                        else
                            break;

                        // The cursor only moves here for rows of this employee and period; every
                        // other path breaks out of the loop.
                        TableTrxAW.MoveNext();
                    }
                    else
                        break;
                }
            }

            // In "S" mode, outside FLEX, posted history is checked as well: a BASIC row in any
            // cycle other than "S" counts as found, which stops the allowance-master path from
            // adding amounts again.
            if ((CYCLE1 == "S" && !foundconifg) && CUSTOMIZE_COMPANY != "FLEX")
            {
                _P_HTRX TableTrx = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                if (TableTrx.LoadByKey(PERIOD, EMPCODE, TRIAL_RAN))
                {
                    TableTrx.Rewind();
                    for (int i = 0; i < TableTrx.RowCount; i++)
                    {
                        // Cycle is trimmed before comparing, so a padded "S" still counts as the
                        // current half-month cycle.
                        if (TableTrx.PAYCODE.Trim() == "BASIC" && TableTrx.CYCLE.Trim() != "S")
                        {
                            foundconifg = true;
                            break;
                        }
                        TableTrx.MoveNext();
                    }
                }
            }

            // Falls back to the employee's allowance master when no other-cycle data exists,
            // counting only allowances whose IS_PCB is "A" and whose dates cover the current
            // month.
            if (!foundconifg)
            {
                // lstCdesDup holds, for FLEX only, the allowance codes active from the period
                // start date, so that codes held more than once in the period can be split between
                // leaving and continuing entries.
                List<string> lstCdesDup = new List<string>();
                int endYear, endMonth, endDay;
                int startYear, startMonth, startDay;
                int nRefYear;
                _EMP_ALW TableEmpAllowance = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
                if(CUSTOMIZE_COMPANY == "FLEX" && TableEmpAllowance.LoadByKeyStartDate(EMPCODE, Com.PERIODSTARTDATE, IS_MULTI_CURRENCY=="MULTI"))
                {
                    DataSet DS = new DataSet(); DataTable AllowanceTable = new DataTable();
                    DS = TableEmpAllowance.GetDataSet;
                    if (DS != null && DS.Tables != null && DS.Tables.Count > 0)
                        AllowanceTable = DS.Tables[0];
                    // The code list is filled only when more than one row is returned, so a single
                    // row leaves it empty and no flag is set later.
                    if(AllowanceTable != null && AllowanceTable.Rows.Count >1)
                    {
                        foreach(DataRow r in AllowanceTable.Rows)
                        {
                            lstCdesDup.Add(r["ALLOW_CODE"].ToString().Trim());
                        }
                    }
                    // The table is cleared so the general load below starts from an empty data
                    // set.
                    TableEmpAllowance.ClearDataSet();
                }

                // The table is reused to load all allowance rows of the employee; the loop stops
                // at the first row of another employee.
                if (TableEmpAllowance.LoadByKey(EMPCODE, false))
                {
                    TableEmpAllowance.Rewind();
                    for (int i = 0; i < TableEmpAllowance.RowCount; i++)
                    {
                        if (TableEmpAllowance.EMP_NO.Trim() != EMPCODE.Trim())
                        {
                            break;
                        }
                        // As above, the allowance flags are cleared and reloaded for each master
                        // row's code and the period's year.
                        if (TableAlw != null)
                            if (TableAlw.RowCount > 0)
                                TableAlw.ClearDataSet();
                        if (TableAlw.LoadByKey(TableEmpAllowance.ALLOW_CODE.Trim(), PERIOD.Substring(0, 4)))
                        {



                            // flag "L" sends amounts to the _L totals, "C" and the empty flag to
                            // the main totals, and only the empty flag also copies amounts into
                            // the _L totals for FLEX.
                            string flag = "";

                            // Start and end begin as year * 12 + month values from STARTDATE and
                            // ENDDATE, and nRefYear is the current month in the same form.
                            startYear = TableEmpAllowance.STARTDATE.Month + (TableEmpAllowance.STARTDATE.Year * 12);
                            endYear = TableEmpAllowance.ENDDATE.Month + (TableEmpAllowance.ENDDATE.Year * 12);
                            nRefYear = NMONTH + (NYEAR * 12);
                            
                            // The code counts as duplicated when more than one listed code
                            // contains it; because Contains matches substrings, a code "AL" also
                            // matches a listed "AL2".
                            if(lstCdesDup != null && lstCdesDup.Count >1 && lstCdesDup.FindAll(match => match.Contains(TableEmpAllowance.ALLOW_CODE.Trim())).Count > 1)
                            {
                                // A real end date before the period end marks the row "L";
                                // otherwise a real start date after the period start marks it "C".
                                if (TableEmpAllowance.ENDDATE.Year > 1900 && TableEmpAllowance.ENDDATE < Com.PERIODENDDATE)
                                    flag = "L";
                                else if (TableEmpAllowance.STARTDATE.Year > 1900 && TableEmpAllowance.STARTDATE > Com.PERIODSTARTDATE)
                                    flag = "C";



                            }

                            // When an effective date is set, the range runs from that date rather
                            // than STARTDATE, to ENDDATE or, without an end date, to December
                            // 2999.
                            if (TableEmpAllowance.EFFDATE > DateTime.Parse("01/01/1900"))
                            {
                               
                                startYear = TableEmpAllowance.EFFDATE.Year;
                                startMonth = TableEmpAllowance.EFFDATE.Month;
                                startDay = TableEmpAllowance.EFFDATE.Day;

                                if (TableEmpAllowance.ENDDATE > DateTime.Parse("01/01/1900"))
                                {
                                    endYear = TableEmpAllowance.ENDDATE.Year;
                                    endMonth = TableEmpAllowance.ENDDATE.Month;
                                    endDay = TableEmpAllowance.ENDDATE.Day;
                                }
                                else
                                {
                                    // An open end becomes 2999 * 12 + 12 = 36000 once converted
                                    // below, later than any current month.
                                    endYear = 2999;
                                    endMonth = 12;
                                }

                                // Conversion to year * 12 + month: for example year Y month 4
                                // gives Y*12+4, and the range test below is inclusive at both
                                // ends.
                                startYear = (startYear * 12) + (startMonth);
                                endYear = (endYear * 12) + (endMonth);
                                nRefYear = (NMONTH + (NYEAR * 12));

                                if (nRefYear >= startYear && nRefYear <= endYear)
                                {
                                    // Only allowances whose IS_PCB is "A" add to any total.
                                    if (TableEmpAllowance.IS_PCB.Trim() == "A")
                                    {
                                        if (TableAlw.IS_NPL == "T")
                                        {
                                            // With fixed NPL off, the whole amount goes to
                                            // ALLOWANCESUBNPL whatever the flag.
                                            if (IS_FIX_NPL == "T")
                                            {
                                                if (flag == "L")
                                                    SubjectToNoPayLeave_L += TableEmpAllowance.AMT;
                                                else
                                                {
                                                    ALLOWANCESUBNPL += TableEmpAllowance.AMT; // Updated NPL Fixed - 21/07/2022
                                                    if (CUSTOMIZE_COMPANY == "FLEX" && flag == "")
                                                        SubjectToNoPayLeave_L += TableEmpAllowance.AMT;
                                                }
                                            }
                                            else
                                                ALLOWANCESUBNPL += TableEmpAllowance.AMT;
                                        }

                                        // The allowance amount adds to the returned overtime total
                                        // only when fixed overtime is on; the salary-component
                                        // totals below also need the matching fixed flag.
                                        if (TableAlw.IS_OT == "T" && Is_Fix_OT == "T")
                                        {
                                            if (flag == "L")
                                                SubjectToOverTime_L += TableEmpAllowance.AMT;
                                            else
                                            {
                                                ABCDEF_AMT += TableEmpAllowance.AMT;
                                                if (CUSTOMIZE_COMPANY == "FLEX" && flag == "")
                                                    SubjectToOverTime_L += TableEmpAllowance.AMT;
                                            }
                                        }

                                        if (TableAlw.IS_SALARY_COMPONENT == "1" && Is_Fix_OT == "T")
                                        {
                                            if (flag == "L")
                                                SalaryComponentOverTime_L += TableEmpAllowance.AMT;
                                            else
                                                SalaryComponentOverTime += TableEmpAllowance.AMT;
                                        }
                                        if (TableAlw.IS_SALARY_COMPONENT == "1" && IS_FIX_GRP == "T")
                                        {
                                            if (flag == "L")
                                                SalaryComponentGrp_L += TableEmpAllowance.AMT;
                                            else
                                                SalaryComponentGrp += TableEmpAllowance.AMT;
                                        }
                                        if (TableAlw.IS_SALARY_COMPONENT == "1" && IS_FIX_NPL == "T")
                                        {
                                            if (flag == "L")
                                                SalaryComponentLeave_L += TableEmpAllowance.AMT;
                                            else
                                                SalaryComponentLeave += TableEmpAllowance.AMT;
                                        }

                                        // Group amounts need both the group flag and _IS_FIX_GRP.
                                        if (TableAlw.IS_GRP == "T" && _IS_FIX_GRP == "T")
                                        {
                                            if (flag == "L")
                                                SubJectToGrp_L += TableEmpAllowance.AMT;
                                            else
                                            {
                                                ALLOWANCESUBGRP += TableEmpAllowance.AMT;
                                                if (CUSTOMIZE_COMPANY == "FLEX" && flag == "")
                                                    SubJectToGrp_L += TableEmpAllowance.AMT;
                                            }


                                        }
                                    }

                                }
                            }
                            else
                            {
                                // Without an effective date, both dates in January 1900 give 1 +
                                // 1900 * 12 = 22801, the same undated value tested in
                                // getSpecialAllwSubj_toOT, and such rows apply in every month.
                                if (startYear == 22801 && endYear == 22801 ||
                                    startYear == 0 && endYear == 0)
                                {
                                    // Undated rows are classified by the same rules as in the
                                    // effective-date branch.
                                    if (TableEmpAllowance.IS_PCB.Trim() == "A")
                                    {
                                        if (TableAlw.IS_NPL == "T")
                                        {
                                            if (IS_FIX_NPL == "T")
                                            {
                                                if (flag == "L")
                                                    SubjectToNoPayLeave_L += TableEmpAllowance.AMT;
                                                else
                                                {
                                                    ALLOWANCESUBNPL += TableEmpAllowance.AMT; // Updated NPL Fixed - 21/07/2022
                                                    if (CUSTOMIZE_COMPANY == "FLEX" && flag == "")
                                                        SubjectToNoPayLeave_L += TableEmpAllowance.AMT;
                                                }

                                            }
                                            else
                                                ALLOWANCESUBNPL += TableEmpAllowance.AMT;
                                        }

                                        if (TableAlw.IS_OT == "T" && Is_Fix_OT == "T")
                                        {
                                            if (flag == "L")
                                                SubjectToOverTime_L += TableEmpAllowance.AMT;
                                            else
                                            {
                                                ABCDEF_AMT += TableEmpAllowance.AMT;
                                                if (CUSTOMIZE_COMPANY == "FLEX" && flag == "")
                                                    SubjectToOverTime_L += TableEmpAllowance.AMT;
                                            }
                                        }

                                        if (TableAlw.IS_SALARY_COMPONENT == "1" && Is_Fix_OT == "T")
                                        {
                                            if (flag == "L")
                                                SalaryComponentOverTime_L += TableEmpAllowance.AMT;
                                            else
                                                SalaryComponentOverTime += TableEmpAllowance.AMT;
                                        }
                                        if (TableAlw.IS_SALARY_COMPONENT == "1" && IS_FIX_GRP == "T")
                                        {
                                            if (flag == "L")
                                                SalaryComponentGrp_L += TableEmpAllowance.AMT;
                                            else
                                                SalaryComponentGrp += TableEmpAllowance.AMT;
                                        }
                                        if (TableAlw.IS_SALARY_COMPONENT == "1" && IS_FIX_NPL == "T")
                                        {
                                            if (flag == "L")
                                                SalaryComponentLeave_L += TableEmpAllowance.AMT;
                                            else
                                                SalaryComponentLeave += TableEmpAllowance.AMT;
                                        }

                                        if (TableAlw.IS_GRP == "T" && _IS_FIX_GRP == "T")
                                        {
                                            if (flag == "L")
                                                SubJectToGrp_L += TableEmpAllowance.AMT;
                                            else
                                            {
                                                ALLOWANCESUBGRP += TableEmpAllowance.AMT; // Updated GRP FIXED - 21/07/2022
                                                if (CUSTOMIZE_COMPANY == "FLEX" && flag == "")
                                                    SubJectToGrp_L += TableEmpAllowance.AMT;
                                            }

                                        }
                                    }
                                }
                                else if (nRefYear >= startYear && nRefYear <= endYear)
                                {
                                    // Dated rows without an effective date are classified by the
                                    // same rules when the current month falls in their
                                    // start-to-end range.
                                    if (TableEmpAllowance.IS_PCB.Trim() == "A")
                                    {
                                        if (TableAlw.IS_NPL == "T")
                                        {
                                            if (IS_FIX_NPL == "T")
                                            {
                                                if (flag == "L")
                                                    SubjectToNoPayLeave_L += TableEmpAllowance.AMT;
                                                else
                                                {
                                                    ALLOWANCESUBNPL += TableEmpAllowance.AMT; // Updated NPL Fixed - 21/07/2022
                                                    if (CUSTOMIZE_COMPANY == "FLEX" && flag == "")
                                                        SubjectToNoPayLeave_L += TableEmpAllowance.AMT;
                                                }

                                            }
                                            else
                                                ALLOWANCESUBNPL += TableEmpAllowance.AMT;
                                        }


                                        // As in the other branches, only fixed overtime adds to
                                        // the returned amount.
                                        if (TableAlw.IS_OT == "T" && Is_Fix_OT == "T")
                                        {

                                            if (flag == "L")
                                                SubjectToOverTime_L += TableEmpAllowance.AMT;
                                            else
                                            {
                                                ABCDEF_AMT += TableEmpAllowance.AMT;
                                                if (CUSTOMIZE_COMPANY == "FLEX" && flag == "")
                                                    SubjectToOverTime_L += TableEmpAllowance.AMT;
                                            }

                                        }

                                        if (TableAlw.IS_SALARY_COMPONENT == "1" && Is_Fix_OT == "T")
                                        {
                                            if (flag == "L")
                                                SalaryComponentOverTime_L += TableEmpAllowance.AMT;
                                            else
                                                SalaryComponentOverTime += TableEmpAllowance.AMT;
                                        }
                                        if (TableAlw.IS_SALARY_COMPONENT == "1" && IS_FIX_GRP == "T")
                                        {
                                            if (flag == "L")
                                                SalaryComponentGrp_L += TableEmpAllowance.AMT;
                                            else
                                                SalaryComponentGrp += TableEmpAllowance.AMT;
                                        }
                                        if (TableAlw.IS_SALARY_COMPONENT == "1" && IS_FIX_NPL == "T")
                                        {
                                            if (flag == "L")
                                                SalaryComponentLeave_L += TableEmpAllowance.AMT;
                                            else
                                                SalaryComponentLeave += TableEmpAllowance.AMT;
                                        }

                                        if (TableAlw.IS_GRP == "T" && _IS_FIX_GRP == "T")
                                        {
                                            if (flag == "L")
                                                SubJectToGrp_L += TableEmpAllowance.AMT;
                                            else
                                            {
                                                ALLOWANCESUBGRP += TableEmpAllowance.AMT; // Updated GRP FIXED - 21/07/2022
                                                if (CUSTOMIZE_COMPANY == "FLEX" && flag == "")
                                                    SubJectToGrp_L += TableEmpAllowance.AMT;
                                            }

                                        }

                                    }

                                }
                            }
                        }
                        // Rows whose allowance flags cannot be loaded add nothing but still
                        // advance the cursor here.
                        TableEmpAllowance.MoveNext();
                    }
                }
            }

            // The result holds only the fixed overtime amounts; NPL, group and salary-component
            // amounts reach the caller through shared fields.
            return ABCDEF_AMT;
        }
        /// <summary>
        /// Adds the fixed NPL amounts of the current period's cycle "M" allowance rows to
        /// ALLOWANCESUBNPL, looking up each pay code's NPL flag for the period's year. It returns
        /// at once in cycle "M" and, unlike the overload above, leaves the _L totals untouched.
        /// </summary>
        protected void GetMIDMonthNPL_AMOUNT()
        {
            if (CYCLE == "M")
                return;

            //Get TRXAW Allow data
            _P_DTRXAW TableTrxAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            // Rows are loaded across all cycles for the employee, period and trial flag, and the
            // scan stops at the first row of another employee or period.
            if (TableTrxAW.LoadByKey(EMPCODE, PERIOD, TRIAL_RAN))
            {
                AllowanceDAL ALLW_DAL = new AllowanceDAL();
                DbConnect DbConn = new DbConnect();
                DbConn.dbConn = CONNECTIONS;
                DbConn.dbTrans = TRANSACTIONS;

                TableTrxAW.Rewind();
                for (int i = 0; i < TableTrxAW.RowCount; i++)
                {
                    if (TableTrxAW.EMPCODE.Trim() == EMPCODE)
                    {
                        if (TableTrxAW.PERIOD == PERIOD)
                        {
                            // Only cycle "M" rows count; rows of other cycles are passed over but
                            // still advance the cursor.
                            if (TableTrxAW.CYCLE == "M")
                            {
                                Allowance ALLW_BO = new Allowance();
                                ALLW_BO.Code = TableTrxAW.PAYCODE.Trim();
                                ALLW_BO.Period.Year = PERIOD.Substring(0, 4);
                                // A new business object for each row keeps the previous code's NPL
                                // flag from carrying over when a lookup fails.
                                if (ALLW_DAL.LoadIsNplByCodeAndYear(ref ALLW_BO, DbConn))
                                {
                                    // The amount added comes from GetFixAllowEmp for the row's
                                    // code, number and amount, not from the raw AMT_EE.
                                    if (ALLW_BO.NPL == "T")
                                        ALLOWANCESUBNPL += GetFixAllowEmp(TableTrxAW.PAYCODE, TableTrxAW.NO, TableTrxAW.AMT_EE);
                                }

                            }
                        }
                        else
                            break;
                        TableTrxAW.MoveNext();
                    }
                    else
                        break;
                }
            }
        }
    }
    
}
