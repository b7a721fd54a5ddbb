/*
 * Computes one employee's allowance, deduction, bonus and CPF-related totals for a payroll run. It
 * walks the pay transaction rows and classifies each pay code through its ALLOWANCE record's
 * IS_GROSS and IS_NPITEM flags. The results are written into the shared N* fields, which the class
 * uses later. CalPayTrxAllwDedu resets and fills these fields, while CalPayTrxAllwDeduAdvancePay
 * reads NTOTALALLOW without resetting it, so it sees whatever value was left there before.
 * GetFixAllowEmp finds the amount of a fixed allowance that applies to the current NMONTH/NYEAR.
 * The two Do* helpers wrap a column expression in the encrypt or decrypt call chosen by ISENCRYPT.
 */
using System;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.PayrollCore.Core
{
    public partial class CPF
    {
        /// <summary>
        /// Sums the current PERIOD/CYCLE transaction rows for EMPCODE into the allowance,
        /// deduction, bonus and CPF-deduction fields, then rounds them. When multi-currency is on,
        /// the _CV fields are filled from CV_AMT_EE and rounded in the same way.
        /// </summary>
        protected void CalPayTrxAllwDedu()
        {

            // All totals are cleared first, because the loops below only ever add to them; without
            // this, a second call would double-count. _NTOTALATDOLLAR is cleared through the
            // field, while the loops add to it through NTOTALATDOLLAR.
            this.NALLOWWAGE = 0;
            this.NALLOWWAGE_CV = 0;
            this.NDEDUCTWAGE = 0;
            this.NDEDUCTWAGE_CV = 0;
            this.NTOTALDEDUCT = 0;
            this.NTOTALDEDUCT_CV = 0;
            this.NTOTALCPFDEDUCT = 0;
            this.NTOTALALLOW = 0;
            this.NTOTALALLOW_CV = 0;
            this.NBONUSAMT = 0;
            this.NBONUSAMT_CV = 0;
            this._NTOTALATDOLLAR = 0;

            _P_DTRXAW PPAY0203 = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

            // Any rows the new transaction object already holds are cleared before the keyed load.
            if (PPAY0203.RowCount > 0)
                PPAY0203.ClearDataSet();

            // The multi-currency branch reads FAMOUNT_EE and CV_AMT_EE and also keeps the _CV
            // totals. The single-currency branch reads AMT_EE and additionally skips IS_GROSS "X"
            // codes. Only this branch runs ProcessSRPA.
            if (IS_MULTI_CURRENCY.Trim() == "MULTI")
            {
                if (PPAY0203.LoadByKey(PERIOD, CYCLE, EMPCODE, this.TRIAL_RAN))
                {

                    PPAY0203.Rewind();
                    ALLOWANCE ALLOW = new ALLOWANCE(CONNECTIONS, TRANSACTIONS);

                    for (int l = 0; l < PPAY0203.RowCount; l++)
                    {
                        ALLOW.ClearDataSet();
                        bool IsnpItem;
                        // IsnpItem is true only for pay codes that begin with "@$". Null, empty
                        // and one-character codes give false.
                        if (string.IsNullOrEmpty(PPAY0203.PAYCODE) || PPAY0203.PAYCODE.Length < 2 || PPAY0203.PAYCODE.Substring(0, 2) != "@$") IsnpItem = false; else IsnpItem = true;

                        // The ALLOWANCE record is keyed by the pay code plus the first four
                        // characters of PERIOD.
                        if (ALLOW.LoadByKey(PPAY0203.PAYCODE, this.PERIOD.Substring(0, 4)))
                        
                        {
                            // ProcessSRPA runs before the IS_NPITEM skip. It fires only when
                            // RELOADBASIC is set, CUSTOMIZE_COMPANY matches the literal shown and
                            // the code trims and uppercases to SRPA.
                            if (RELOADBASIC && CUSTOMIZE_COMPANY == "DORVOLOR" && PPAY0203.PAYCODE.Trim().ToUpper() == "SRPA")
                            {
                                
                                ProcessSRPA(PPAY0203);
                            }
                            // An IS_NPITEM "T" code is skipped entirely, so it reaches none of the
                            // totals, including NTOTALALLOW and the bonus.
                            if (ALLOW.IS_NPITEM == "T")
                            {
                                PPAY0203.MoveNext();
                                continue;
                            }
                            // An "A" code that starts with "@$" fails this test and falls to the
                            // last branch. There a positive amount adds nothing and a negative
                            // amount goes to NDEDUCTWAGE.
                            if (ALLOW.IS_GROSS == "A" && (!IsnpItem))
                            {
                                // Abs(x) * -1 equals x for a negative x, so a row of -50 adds -50.
                                // The net effect is the same as the positive path: the signed
                                // amount is added.
                                if (PPAY0203.FAMOUNT_EE < 0)
                                {
                                    this.NALLOWWAGE = this.NALLOWWAGE + (((Math.Abs(PPAY0203.FAMOUNT_EE) * -1)));
                                    this.NALLOWWAGE_CV = this.NALLOWWAGE_CV + (((Math.Abs(PPAY0203.CV_AMT_EE) * -1)));

                                }
                                else
                                {
                                    this.NALLOWWAGE = this.NALLOWWAGE + (PPAY0203.FAMOUNT_EE);
                                    this.NALLOWWAGE_CV = this.NALLOWWAGE_CV + (PPAY0203.CV_AMT_EE);
                                }
                            }
                            else if (ALLOW.IS_GROSS == "D")
                            {
                                if (PPAY0203.FAMOUNT_EE < 0)
                                {
                                    this.NDEDUCTWAGE = this.NDEDUCTWAGE + ((System.Math.Abs(PPAY0203.FAMOUNT_EE) * -1));
                                    this.NDEDUCTWAGE_CV = this.NDEDUCTWAGE_CV + (((Math.Abs(PPAY0203.CV_AMT_EE) * -1)));
                                }
                                else
                                {
                                    this.NDEDUCTWAGE = this.NDEDUCTWAGE + (PPAY0203.FAMOUNT_EE);
                                    this.NDEDUCTWAGE_CV = this.NDEDUCTWAGE_CV + (PPAY0203.CV_AMT_EE);
                                }
                            }
                            else //IS_GROSS=B
                            {
                                // Any IS_GROSS value other than "A" or "D" lands here. Negative
                                // amounts lower the deduction wage, and positive amounts raise the
                                // allowance wage unless the code starts with "@$".
                                if (PPAY0203.FAMOUNT_EE < 0)
                                {
                                    this.NDEDUCTWAGE = this.NDEDUCTWAGE + ((System.Math.Abs(PPAY0203.FAMOUNT_EE) * -1));
                                    this.NDEDUCTWAGE_CV = this.NDEDUCTWAGE_CV + (((Math.Abs(PPAY0203.CV_AMT_EE) * -1)));
                                }
                                else
                                {
                                    this.NALLOWWAGE = this.NALLOWWAGE + ((!IsnpItem ? PPAY0203.FAMOUNT_EE : 0));
                                    this.NALLOWWAGE_CV = this.NALLOWWAGE_CV + ((!IsnpItem ? PPAY0203.CV_AMT_EE : 0));
                                }
                            }

                        }
                        else
                        {
                            // A pay code with no ALLOWANCE record is skipped when it is non-blank.
                            // A blank code falls through to the total checks below without
                            // touching the wage totals.
                            if (PPAY0203.PAYCODE.Trim() != "")
                            {
                                PPAY0203.MoveNext();
                                continue;
                            }
                        }


                        // A positive "@$" amount is recorded twice: once as a negative CPF
                        // deduction and once in NTOTALATDOLLAR. The positive check further down
                        // also adds it to NTOTALALLOW.
                        if (PPAY0203.FAMOUNT_EE > 0 && PPAY0203.PAYCODE.Length >= 2 && PPAY0203.PAYCODE.Substring(0, 2) == "@$")
                        {
                            this.NTOTALCPFDEDUCT = this.NTOTALCPFDEDUCT + ((Math.Abs(PPAY0203.FAMOUNT_EE) * -1));
                            this.NTOTALATDOLLAR = this.NTOTALATDOLLAR + (PPAY0203.FAMOUNT_EE);
                        }
                        else if (PPAY0203.FAMOUNT_EE < 0)
                        {
                            // Every negative amount goes into NTOTALDEDUCT. It also goes into
                            // NTOTALCPFDEDUCT when the code starts with "$" or when its characters
                            // at positions 1 to 3 are NPL or ABS; for example, "XNPL1" qualifies.
                            if ((PPAY0203.PAYCODE.Substring(1, 3) == "NPL") || (PPAY0203.PAYCODE.Substring(0, 1) == "$") || (PPAY0203.PAYCODE.Substring(1, 3) == "ABS"))
                                this.NTOTALCPFDEDUCT = this.NTOTALCPFDEDUCT + ((Math.Abs(PPAY0203.FAMOUNT_EE) * -1));
                            this.NTOTALDEDUCT = this.NTOTALDEDUCT + (((Math.Abs(PPAY0203.FAMOUNT_EE) * -1)));
                            this.NTOTALDEDUCT_CV = this.NTOTALDEDUCT_CV + (((Math.Abs(PPAY0203.CV_AMT_EE) * -1)));
                        }
                        // Every positive amount that reaches this point adds to NTOTALALLOW,
                        // whatever its IS_GROSS class. Bonus codes are added to NBONUSAMT as well.
                        if (PPAY0203.FAMOUNT_EE > 0)
                        {
                            // The "B0" bonus prefix counts only while _TORMENEX_ENABLED is set.
                            if (PPAY0203.PAYCODE.StartsWith("BONU", StringComparison.Ordinal) || (_TORMENEX_ENABLED && PPAY0203.PAYCODE.StartsWith("B0", StringComparison.Ordinal)))
                            {
                                this.NBONUSAMT = this.NBONUSAMT + (PPAY0203.FAMOUNT_EE);
                                this.NBONUSAMT_CV = this.NBONUSAMT_CV + (PPAY0203.CV_AMT_EE);
                            }
                            this.NTOTALALLOW = this.NTOTALALLOW + (PPAY0203.FAMOUNT_EE);
                            this.NTOTALALLOW_CV = this.NTOTALALLOW_CV + (PPAY0203.CV_AMT_EE);
                        }
                        PPAY0203.MoveNext();
                    }
                }
            }
            else
            {
                if (PPAY0203.LoadByKey(PERIOD, CYCLE, EMPCODE, this.TRIAL_RAN))
                {

                    PPAY0203.Rewind();
                    ALLOWANCE ALLOW = new ALLOWANCE(CONNECTIONS, TRANSACTIONS);

                    for (int l = 0; l < PPAY0203.RowCount; l++)
                    {
                        ALLOW.ClearDataSet();
                        bool IsnpItem;
                        if (string.IsNullOrEmpty(PPAY0203.PAYCODE) || PPAY0203.PAYCODE.Length < 2 || PPAY0203.PAYCODE.Substring(0, 2) != "@$") IsnpItem = false; else IsnpItem = true;

                        if (ALLOW.LoadByKey(PPAY0203.PAYCODE, PERIOD.Substring(0, 4)))
                        {
                            if (ALLOW.IS_NPITEM == "T")
                            {
                                PPAY0203.MoveNext();
                                continue;
                            }
                            if (ALLOW.IS_GROSS == "X")
                            {
                                PPAY0203.MoveNext();
                                continue;
                            }
                            if (ALLOW.IS_GROSS == "A" && (!IsnpItem))
                            {
                                if (PPAY0203.AMT_EE < 0)
                                    this.NALLOWWAGE = this.NALLOWWAGE + (((Math.Abs(PPAY0203.AMT_EE) * -1)));
                                else
                                    this.NALLOWWAGE = this.NALLOWWAGE + (PPAY0203.AMT_EE);
                            }
                            else if (ALLOW.IS_GROSS == "D")
                            {
                                if (PPAY0203.AMT_EE < 0)
                                    this.NDEDUCTWAGE = this.NDEDUCTWAGE + ((System.Math.Abs(PPAY0203.AMT_EE) * -1));
                                else
                                    this.NDEDUCTWAGE = this.NDEDUCTWAGE + (PPAY0203.AMT_EE);
                            }
                            else //IS_GROSS=B
                            {
                                if (PPAY0203.AMT_EE < 0)
                                    this.NDEDUCTWAGE = this.NDEDUCTWAGE + ((System.Math.Abs(PPAY0203.AMT_EE) * -1));
                                else
                                    this.NALLOWWAGE = this.NALLOWWAGE + ((!IsnpItem ? PPAY0203.AMT_EE : 0));


                            }

                        }
                        else
                        {
                            if (PPAY0203.PAYCODE.Trim() != "")
                            {
                                PPAY0203.MoveNext();
                                continue;
                            }
                        }


                        if (PPAY0203.AMT_EE > 0 && PPAY0203.PAYCODE.Length >= 2 && PPAY0203.PAYCODE.Substring(0, 2) == "@$")
                        {
                            this.NTOTALCPFDEDUCT = this.NTOTALCPFDEDUCT + ((Math.Abs(PPAY0203.AMT_EE) * -1));
                            this.NTOTALATDOLLAR = this.NTOTALATDOLLAR + (PPAY0203.AMT_EE);
                        }
                        else if (PPAY0203.AMT_EE < 0)
                        {
                            if ((PPAY0203.PAYCODE.Substring(1, 3) == "NPL") || (PPAY0203.PAYCODE.Substring(0, 1) == "$") || (PPAY0203.PAYCODE.Substring(1, 3) == "ABS"))
                                this.NTOTALCPFDEDUCT = this.NTOTALCPFDEDUCT + ((Math.Abs(PPAY0203.AMT_EE) * -1));

                            this.NTOTALDEDUCT = this.NTOTALDEDUCT + (((Math.Abs(PPAY0203.AMT_EE) * -1)));
                        }
                        if (PPAY0203.AMT_EE > 0)
                        {
                            if (PPAY0203.PAYCODE.StartsWith("BONU", StringComparison.Ordinal) || (_TORMENEX_ENABLED && PPAY0203.PAYCODE.StartsWith("B0", StringComparison.Ordinal)))
                                this.NBONUSAMT = this.NBONUSAMT + (PPAY0203.AMT_EE);
                            this.NTOTALALLOW = this.NTOTALALLOW + (PPAY0203.AMT_EE);
                        }
                        PPAY0203.MoveNext();
                    }
                }
            }

            // Each total passes through FltRound with 8 and then with 2 as the precision argument.
            // Negative totals are rounded on their magnitude and the sign is put back afterwards,
            // so for example -10.005 rounds the same way as 10.005.
            this.lib = new Lorrerex.PayrollCore.Lib.Library();
            this.NTOTALALLOW = this.lib.FltRound(this.lib.FltRound(this.NTOTALALLOW, 8), 2);
            this.NTOTALDEDUCT = this.NTOTALDEDUCT < 0 ? this.lib.FltRound(this.lib.FltRound(Math.Abs(this.NTOTALDEDUCT), 8), 2) * -1 : this.lib.FltRound(this.lib.FltRound(Math.Abs(this.NTOTALDEDUCT), 8), 2);
            this.NBONUSAMT = this.lib.FltRound(this.lib.FltRound(this.NBONUSAMT, 8), 2);
            this.NTOTALCPFDEDUCT = this.NTOTALCPFDEDUCT < 0 ? this.lib.FltRound(this.lib.FltRound(Math.Abs(this.NTOTALCPFDEDUCT), 8), 2) * -1 : this.lib.FltRound(this.lib.FltRound(this.NTOTALCPFDEDUCT, 8), 2);
            this.NALLOWWAGE = this.lib.FltRound(this.lib.FltRound(this.NALLOWWAGE, 8), 2);
            this.NDEDUCTWAGE = this.NDEDUCTWAGE < 0 ? this.lib.FltRound(this.lib.FltRound(Math.Abs(this.NDEDUCTWAGE), 8), 2) * -1 : this.lib.FltRound(this.lib.FltRound(this.NDEDUCTWAGE, 8), 2);
            // The _CV totals are rounded only on an exact "MULTI" match, without the Trim used
            // when choosing the branch above.
            if (this.IS_MULTI_CURRENCY == "MULTI")
            {
                this.NALLOWWAGE_CV = this.lib.FltRound(this.lib.FltRound(this.NALLOWWAGE_CV, 8), 2);
                this.NDEDUCTWAGE_CV = this.NDEDUCTWAGE_CV < 0 ? this.lib.FltRound(this.lib.FltRound(Math.Abs(this.NDEDUCTWAGE_CV), 8), 2) * -1 : this.lib.FltRound(this.lib.FltRound(this.NDEDUCTWAGE_CV, 8), 2);
                this.NTOTALALLOW_CV = this.lib.FltRound(this.lib.FltRound(this.NTOTALALLOW_CV, 8), 2);
                this.NTOTALDEDUCT_CV = this.NTOTALDEDUCT_CV < 0 ? this.lib.FltRound(this.lib.FltRound(Math.Abs(this.NTOTALDEDUCT_CV), 8), 2) * -1 : this.lib.FltRound(this.lib.FltRound(Math.Abs(this.NTOTALDEDUCT_CV), 8), 2);
                this.NBONUSAMT_CV = this.lib.FltRound(this.lib.FltRound(this.NBONUSAMT_CV, 8), 2);
            }
           
        }

        /// <summary>
        /// Builds the deduction total for advance pay from the transaction rows loaded by PERIOD
        /// and EMPCODE. The load uses no cycle key, so rows from every cycle are returned.
        /// </summary>
        protected void CalPayTrxAllwDeduAdvancePay()
        {

            
            _P_DTRXAW PPAY0203 = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

            if (PPAY0203.RowCount > 0)
                PPAY0203.ClearDataSet();

            if (PPAY0203.LoadByKey(PERIOD, EMPCODE, this.TRIAL_RAN))
            {

                PPAY0203.Rewind();

                for (int l = 0; l < PPAY0203.RowCount; l++)
                {

                    // Rows with cycle E, S or M are passed over without changing any total.
                    if (PPAY0203.CYCLE != "E" && PPAY0203.CYCLE != "S" && PPAY0203.CYCLE != "M")
                    {
                        // Each qualifying non-zero row sets NTOTALDEDUCT to NTOTALALLOW plus that
                        // row's amount, replacing the value set by the previous row. After the
                        // loop, the value from the last such row remains.
                        if (PPAY0203.AMT_EE != 0)
                        {
                            NTOTALDEDUCT = NTOTALALLOW + PPAY0203.AMT_EE;
                            if (IS_MULTI_CURRENCY == "MULTI")
                                NTOTALDEDUCT_CV = NTOTALALLOW_CV + PPAY0203.CV_AMT_EE;
                        }
                    }

                    PPAY0203.MoveNext();
                }
            }

            // The same sign-preserving rounding as in CalPayTrxAllwDedu is used, applied here only
            // to the deduction totals.
            this.lib = new Lorrerex.PayrollCore.Lib.Library();
            this.NTOTALDEDUCT = this.NTOTALDEDUCT < 0 ? this.lib.FltRound(this.lib.FltRound(Math.Abs(this.NTOTALDEDUCT), 8), 2) * -1 : this.lib.FltRound(this.lib.FltRound(this.NTOTALDEDUCT, 8), 2);
            if (this.IS_MULTI_CURRENCY == "MULTI")
            {
                this.NTOTALDEDUCT_CV = this.NTOTALDEDUCT_CV < 0 ? this.lib.FltRound(this.lib.FltRound(Math.Abs(this.NTOTALDEDUCT_CV), 8), 2) * -1 : this.lib.FltRound(this.lib.FltRound(this.NTOTALDEDUCT_CV, 8), 2);
            }
        }

        /// <summary>
        /// Returns the fixed amount of allowance CALLOWCODE that applies to the current
        /// NMONTH/NYEAR for EMPCODE. If the code has no _PPARA_PR record, NAMOUNT is returned
        /// unchanged.
        /// </summary>
        protected double GetFixAllowEmp(string CALLOWCODE, double NAMOUNT)
        {
            int l_Fyear_to;
            int l_Fmonth_to;
            int l_Fyear_from;
            int efYear, efMonth, efDay;
            int edYear, edMonth, edDay;
            double N_ALLOW = 0;
            _PPARA_PR PP0022SQL = new _PPARA_PR(CONNECTIONS, TRANSACTIONS);

            EMPLOYEE EM = new EMPLOYEE(CONNECTIONS, TRANSACTIONS);
            // As a side effect, the employee's service code and service amount are stored into
            // _SERVICE_CODE and _TOTAL_SERVAMT whenever the employee record loads.
            if (EM.LoadByKey(EMPCODE))
            {
                _SERVICE_CODE = EM.SERVICE_CODE;
                _TOTAL_SERVAMT = EM.TOTAL_SERVAMT;
            }
            EM = null;
            if (PP0022SQL.LoadByKey(CALLOWCODE))
            {
                _EMP_ALW PPAY0513 = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
                // The result of the load is not checked; the loop relies on RowCount and stops at
                // the first row whose employee or allowance code differs from the ones requested.
                PPAY0513.LoadByKey(EMPCODE, CALLOWCODE);

                for (int i = 0; i < PPAY0513.RowCount; i++)
                {
                    if (PPAY0513.EMP_NO != EMPCODE)
                        break;
                    if (PPAY0513.ALLOW_CODE != CALLOWCODE)
                        break;

                    // Periods are compared as month indexes of year*12 + month. For example, March
                    // 2024 gives 24291, and NMONTH 5 with NYEAR 2024 gives 24293.
                    l_Fyear_from = PPAY0513.START_MTH + (PPAY0513.START_YEAR * 12);
                    l_Fyear_to = PPAY0513.END_MTH + (PPAY0513.END_YEAR * 12);
                    l_Fmonth_to = (NMONTH + (NYEAR * 12));

                    // An EFFDATE later than the 1900 date replaces the START/END month fields with
                    // a date-based range. A missing or earlier ENDDATE leaves the range open up to
                    // December 2999.
                    if(PPAY0513.EFFDATE > DateTime.Parse("01/01/1900"))
                    {
                       
                        efYear = PPAY0513.EFFDATE.Year;
                        efMonth = PPAY0513.EFFDATE.Month;
                        efDay = PPAY0513.EFFDATE.Day;

                        if (PPAY0513.ENDDATE > DateTime.Parse("01/01/1900"))
                        {
                            edYear = PPAY0513.ENDDATE.Year;
                            edMonth = PPAY0513.ENDDATE.Month;
                            edDay = PPAY0513.ENDDATE.Day;
                        }
                        else
                        {
                            edYear = 2999;
                            edMonth = 12;
                        }

                        l_Fyear_from = (efYear * 12) + efMonth;
                        l_Fyear_to = (edYear * 12) + edMonth;

                        // Both ends of the range are inclusive. The first matching row wins, and
                        // the loop stops there.
                        if (l_Fmonth_to >= l_Fyear_from && l_Fmonth_to <= l_Fyear_to)
                        {
                            N_ALLOW = PPAY0513.AMT;
                            break;
                        }

                    }
                    else
                    {
                        // A row whose start and end indexes both equal 22801, or both equal 0,
                        // matches whatever the current month is.
                        if ((l_Fyear_from == 22801 && l_Fyear_to == 22801))
                        {
                            N_ALLOW = PPAY0513.AMT;
                            break;
                        }
                        else if (l_Fyear_from == 0 && l_Fyear_to == 0)
                        {
                            N_ALLOW = PPAY0513.AMT;
                            break;
                        }
                        else
                        {
                            if (l_Fmonth_to >= l_Fyear_from && l_Fmonth_to <= l_Fyear_to)
                            {
                                N_ALLOW = PPAY0513.AMT;
                                break;
                            }
                        }
                    }

                    
                    PPAY0513.MoveNext();
                }


                // If no row produced a non-zero amount and the allowance code equals SERVICE_CODE,
                // the service amount TOTAL_SERVAMT is used instead.
                if (N_ALLOW == 0)
                {
                    if (SERVICE_CODE == CALLOWCODE)
                        N_ALLOW = TOTAL_SERVAMT;
                }
                PPAY0513 = null;
            }
            else
                N_ALLOW = NAMOUNT;

            PP0022SQL = null;
            return N_ALLOW;
        }

        /// <summary>
        /// Encryption counts as active when ISENCRYPT is "T" or any trimmed value other than "F" or
        /// empty. That same value is passed to the Query helper. IsSelect picks the decrypt form;
        /// otherwise the column is wrapped for encryption.
        /// </summary>
        public string DoEncryptDecrypt(string column, bool IsSelect)
        {
            if (this.ISENCRYPT == "T" || (this.ISENCRYPT.Trim() != "F" && this.ISENCRYPT.Trim() != ""))
            {

                column = IsSelect ? Lorrerex.eSolution.ePayroll.BO.Query.Decrypt(column, this.ISENCRYPT) + column : Lorrerex.eSolution.ePayroll.BO.Query.Encrypt(column, this.ISENCRYPT);
                return column;

            }
            else
            {
                return column;
            }
        }
        /// <summary>
        /// Applies the same ISENCRYPT test as DoEncryptDecrypt but only ever returns the Decrypt
        /// form, or the column unchanged when encryption is off.
        /// </summary>
        public string DoSumDecrypt(string column)
        {
            if (this.ISENCRYPT == "T" || (this.ISENCRYPT.Trim() != "F" && this.ISENCRYPT.Trim() != ""))
                return column = Lorrerex.eSolution.ePayroll.BO.Query.Decrypt(column, this.ISENCRYPT);
            else
                return column;
        }
    }
}
