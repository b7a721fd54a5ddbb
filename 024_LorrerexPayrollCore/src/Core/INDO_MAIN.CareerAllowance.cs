/*
 * Recomputes an hourly or daily basic salary after adding up to twelve extra salary amounts, then
 * writes allowance rows for those extras. It also holds helpers that add up leave taken and check
 * a salary progression date. ProcessCareerAllowanceAddon reads the employee's progression record,
 * the BASIC wage row and the pay profile. It deletes stale extra-code rows, rewrites BASIC through
 * Com.UpdateWages and adjusts the running wage totals. For each remaining slot it calls
 * ExtraPayInsertToAllow, which prices the slot through ExtraPay and upserts the row. All methods
 * share instance state such as PERIOD, CYCLE, EMPCODE, Com, lib and the wage accumulators, so call
 * order within a payroll run matters.
 */
using System;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_MAIN
    {
        /// <summary>
        /// Returns true only when the gated branch runs to the end. It returns false when the
        /// pay-type gate or the last-payment-date gate is not met, or when any step throws.
        /// </summary>
        public bool ProcessCareerAllowanceAddon()
        {
            lib = new Lorrerex.PayrollCore.Lib.Library();
            bool FUNC_RESULT = false;
            double _AMOUNT = 0;
            double _HOURLYRATE = 0;
            double _DAYRATE = 0;
            double _PAY_FREQUENCY = 0;
            // The twelve extra amounts default to 0, so a missing progression record leaves the
            // loaded BASIC rates unchanged.
            double _EXTRASALARY1 = 0;
            double _EXTRASALARY2 = 0;
            double _EXTRASALARY3 = 0;
            double _EXTRASALARY4 = 0;
            double _EXTRASALARY5 = 0;
            double _EXTRASALARY6 = 0;
            double _EXTRASALARY7 = 0;
            double _EXTRASALARY8 = 0;
            double _EXTRASALARY9 = 0;
            double _EXTRASALARY10 = 0;
            double _EXTRASALARY11 = 0;
            double _EXTRASALARY12 = 0;
            // Exclusion flags exist only for slots 3 to 12 because slots 1 and 2 are never deleted
            // or written as allowance rows; they only raise the rate.
            bool EXcode3 = false;
            bool EXcode4 = false;
            bool EXcode5 = false;
            bool EXcode6 = false;
            bool EXcode7 = false;
            bool EXcode8 = false;
            bool EXcode9 = false;
            bool EXcode10 = false;
            bool EXcode11 = false;
            bool EXcode12 = false;
            // An extra code left empty is skipped by the deletion list below.
            string EXTRACODE1 = string.Empty;
            string EXTRACODE2 = string.Empty;
            string EXTRACODE3 = string.Empty;
            string EXTRACODE4 = string.Empty;
            string EXTRACODE5 = string.Empty;
            string EXTRACODE6 = string.Empty;
            string EXTRACODE7 = string.Empty;
            string EXTRACODE8 = string.Empty;
            string EXTRACODE9 = string.Empty;
            string EXTRACODE10 = string.Empty;
            string EXTRACODE11 = string.Empty;
            string EXTRACODE12 = string.Empty;
            string ALLOWNME1 = string.Empty;
            string ALLOWNME2 = string.Empty;
            string ALLOWNME3 = string.Empty;
            string ALLOWNME4 = string.Empty;
            string ALLOWNME5 = string.Empty;
            string ALLOWNME6 = string.Empty;
            string ALLOWNME7 = string.Empty;
            string ALLOWNME8 = string.Empty;
            string ALLOWNME9 = string.Empty;
            string ALLOWNME10 = string.Empty;
            string ALLOWNME11 = string.Empty;
            string ALLOWNME12 = string.Empty;
            string CODE = string.Empty;
            // Every data-access object here is built on the same CONNECTIONS and TRANSACTIONS as
            // the rest of the class.
            Lorrerex.PayrollCore.DataAccess._P_HTRX _htrx = new Lorrerex.PayrollCore.DataAccess._P_HTRX(CONNECTIONS, TRANSACTIONS);
            Lorrerex.PayrollCore.DataAccess._PAYPARA1 _pays = new Lorrerex.PayrollCore.DataAccess._PAYPARA1(CONNECTIONS, TRANSACTIONS);
            Lorrerex.PayrollCore.DataAccess._EMP_PROS _emppros = new Lorrerex.PayrollCore.DataAccess._EMP_PROS(CONNECTIONS, TRANSACTIONS);

            Lorrerex.PayrollCore.DataAccess._P_DTRXAW _rutype = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            try
            {
                {
                    // Runs only when _TORMENEX_ENABLED is set and the pay type begins with "HR" or
                    // "D", compared case-insensitively. The Length >= 2 test guards Substring(0,
                    // 2), so a pay type of just "D" fails this gate. For example, "HRLY" and "d1"
                    // pass, while "MO" does not.
                    if (_TORMENEX_ENABLED && (_PAY_TYPE.Length >= 2 && (_PAY_TYPE.Substring(0, 2).ToUpper() == "HR" || _PAY_TYPE.Substring(0, 1).ToUpper() == "D")))
                        if (!Com.LAST_PAYMENT_DATE_STATUS)
                        {
                            // Without an employee code the extras stay 0, but BASIC is still
                            // recomputed from its loaded rates.
                            if (!string.IsNullOrEmpty(_EMPCODE))
                            {
                                // For cycle "M" the record is looked up against the period mid
                                // date; for any other cycle it uses the period end date.
                                if (_emppros.LoadNearestFilterPayEffectivePlus(EMPCODE, (CYCLE == "M" ? Com.PERIODMIDDATE : Com.PERIODENDDATE)))
                                {
                                    _EXTRASALARY1 = _emppros.EXTRA_SALARY1;
                                    _EXTRASALARY2 = _emppros.EXTRA_SALARY2;
                                    _EXTRASALARY3 = _emppros.EXTRA_SALARY3;
                                    _EXTRASALARY4 = _emppros.EXTRA_SALARY4;
                                    _EXTRASALARY5 = _emppros.EXTRA_SALARY5;
                                    _EXTRASALARY6 = _emppros.EXTRA_SALARY6;
                                    _EXTRASALARY7 = _emppros.EXTRA_SALARY7;
                                    _EXTRASALARY8 = _emppros.EXTRA_SALARY8;
                                    _EXTRASALARY9 = _emppros.EXTRA_SALARY9;
                                    _EXTRASALARY10 = _emppros.EXTRA_SALARY10;
                                    _EXTRASALARY11 = _emppros.EXTRA_SALARY11;
                                    _EXTRASALARY12 = _emppros.EXTRA_SALARY12;
                                }
                            }
                            // Takes the current amount, rates and frequency from this employee's
                            // BASIC row for the period and cycle. If no row is found, all four
                            // stay 0 and the recomputed amount is 0.
                            if (_htrx.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                            {
                                _AMOUNT = _htrx.AMT_EE;
                                _HOURLYRATE = _htrx.HOURLYRATE;
                                _DAYRATE = _htrx.DAILYRATE;
                                _PAY_FREQUENCY = _htrx.FREQUENCY;
                            }
                            // The profile supplies the twelve allowance codes that pair with the
                            // twelve extra amounts by slot number.
                            if (!string.IsNullOrEmpty(_PROFILECODE) && _pays.LoadByKey(_PROFILECODE))
                            {
                                EXTRACODE1 = _pays.EXTRA_CODE1;
                                EXTRACODE2 = _pays.EXTRA_CODE2;
                                EXTRACODE3 = _pays.EXTRA_CODE3;
                                EXTRACODE4 = _pays.EXTRA_CODE4;
                                EXTRACODE5 = _pays.EXTRA_CODE5;
                                EXTRACODE6 = _pays.EXTRA_CODE6;
                                EXTRACODE7 = _pays.EXTRA_CODE7;
                                EXTRACODE8 = _pays.EXTRA_CODE8;
                                EXTRACODE9 = _pays.EXTRA_CODE9;
                                EXTRACODE10 = _pays.EXTRA_CODE10;
                                EXTRACODE11 = _pays.EXTRA_CODE11;
                                EXTRACODE12 = _pays.EXTRA_CODE12;

                                // A flag equal to "T" after trimming keeps that slot from being
                                // written as an allowance row. A null, empty or any other value
                                // leaves the slot included.
                                if (!string.IsNullOrEmpty(_pays.EXCLUDE_ALCODE3) && _pays.EXCLUDE_ALCODE3.Trim() == "T")
                                    EXcode3 = true;

                                if (!string.IsNullOrEmpty(_pays.EXCLUDE_ALCODE4) && _pays.EXCLUDE_ALCODE4.Trim() == "T")
                                    EXcode4 = true;

                                if (!string.IsNullOrEmpty(_pays.EXCLUDE_ALCODE5) && _pays.EXCLUDE_ALCODE5.Trim() == "T")
                                    EXcode5 = true;

                                if (!string.IsNullOrEmpty(_pays.EXCLUDE_ALCODE6) && _pays.EXCLUDE_ALCODE6.Trim() == "T")
                                    EXcode6 = true;

                                if (!string.IsNullOrEmpty(_pays.EXCLUDE_ALCODE7) && _pays.EXCLUDE_ALCODE7.Trim() == "T")
                                    EXcode7 = true;

                                if (!string.IsNullOrEmpty(_pays.EXCLUDE_ALCODE8) && _pays.EXCLUDE_ALCODE8.Trim() == "T")
                                    EXcode8 = true;

                                if (!string.IsNullOrEmpty(_pays.EXCLUDE_ALCODE9) && _pays.EXCLUDE_ALCODE9.Trim() == "T")
                                    EXcode9 = true;

                                if (!string.IsNullOrEmpty(_pays.EXCLUDE_ALCODE10) && _pays.EXCLUDE_ALCODE10.Trim() == "T")
                                    EXcode10 = true;

                                if (!string.IsNullOrEmpty(_pays.EXCLUDE_ALCODE11) && _pays.EXCLUDE_ALCODE11.Trim() == "T")
                                    EXcode11 = true;

                                if (!string.IsNullOrEmpty(_pays.EXCLUDE_ALCODE12) && _pays.EXCLUDE_ALCODE12.Trim() == "T")
                                    EXcode12 = true;
                            }
                            // Builds a comma-separated list of quoted codes for slots whose extra
                            // amount is zero or negative. For example, code A3 with amount 0 and
                            // A5 with amount -1 give "'A3' , 'A5' ".
                            string _delAllowCode = string.Empty;
                            if (_EXTRASALARY3 <= 0 && !string.IsNullOrEmpty(EXTRACODE3))
                            {
                                // Only the first code goes in without a leading comma.
                                if (!string.IsNullOrEmpty(_delAllowCode) && _delAllowCode.Length > 0)
                                    _delAllowCode = _delAllowCode + ", '" + EXTRACODE3.Trim() + "' ";
                                else
                                    _delAllowCode = _delAllowCode + "'" + EXTRACODE3.Trim() + "' ";
                            }

                            if (_EXTRASALARY4 <= 0 && !string.IsNullOrEmpty(EXTRACODE4))
                            {
                                if (!string.IsNullOrEmpty(_delAllowCode) && _delAllowCode.Length > 0)
                                    _delAllowCode = _delAllowCode + ", '" + EXTRACODE4.Trim() + "' ";
                                else
                                    _delAllowCode = _delAllowCode + "'" + EXTRACODE4.Trim() + "' ";
                            }
                            if (_EXTRASALARY5 <= 0 && !string.IsNullOrEmpty(EXTRACODE5))
                            {
                                if (!string.IsNullOrEmpty(_delAllowCode) && _delAllowCode.Length > 0)
                                    _delAllowCode = _delAllowCode + ", '" + EXTRACODE5.Trim() + "' ";
                                else
                                    _delAllowCode = _delAllowCode + "'" + EXTRACODE5.Trim() + "' ";
                            }

                            if (_EXTRASALARY6 <= 0 && !string.IsNullOrEmpty(EXTRACODE6))
                            {
                                if (!string.IsNullOrEmpty(_delAllowCode) && _delAllowCode.Length > 0)
                                    _delAllowCode = _delAllowCode + ", '" + EXTRACODE6.Trim() + "' ";
                                else
                                    _delAllowCode = _delAllowCode + "'" + EXTRACODE6.Trim() + "' ";
                            }

                            if (_EXTRASALARY7 <= 0 && !string.IsNullOrEmpty(EXTRACODE7))
                            {
                                if (!string.IsNullOrEmpty(_delAllowCode) && _delAllowCode.Length > 0)
                                    _delAllowCode = _delAllowCode + ", '" + EXTRACODE7.Trim() + "' ";
                                else
                                    _delAllowCode = _delAllowCode + "'" + EXTRACODE7.Trim() + "' ";
                            }

                            if (_EXTRASALARY8 <= 0 && !string.IsNullOrEmpty(EXTRACODE8))
                            {
                                if (!string.IsNullOrEmpty(_delAllowCode) && _delAllowCode.Length > 0)
                                    _delAllowCode = _delAllowCode + ", '" + EXTRACODE8.Trim() + "' ";
                                else
                                    _delAllowCode = _delAllowCode + "'" + EXTRACODE8.Trim() + "' ";
                            }

                            if (_EXTRASALARY9 <= 0 && !string.IsNullOrEmpty(EXTRACODE9))
                            {
                                if (!string.IsNullOrEmpty(_delAllowCode) && _delAllowCode.Length > 0)
                                    _delAllowCode = _delAllowCode + ", '" + EXTRACODE9.Trim() + "' ";
                                else
                                    _delAllowCode = _delAllowCode + "'" + EXTRACODE9.Trim() + "' ";
                            }

                            if (_EXTRASALARY10 <= 0 && !string.IsNullOrEmpty(EXTRACODE10))
                            {
                                if (!string.IsNullOrEmpty(_delAllowCode) && _delAllowCode.Length > 0)
                                    _delAllowCode = _delAllowCode + ", '" + EXTRACODE10.Trim() + "' ";
                                else
                                    _delAllowCode = _delAllowCode + "'" + EXTRACODE10.Trim() + "' ";
                            }

                            if (_EXTRASALARY11 <= 0 && !string.IsNullOrEmpty(EXTRACODE11))
                            {
                                if (!string.IsNullOrEmpty(_delAllowCode) && _delAllowCode.Length > 0)
                                    _delAllowCode = _delAllowCode + ", '" + EXTRACODE11.Trim() + "' ";
                                else
                                    _delAllowCode = _delAllowCode + "'" + EXTRACODE11.Trim() + "' ";
                            }
                            if (_EXTRASALARY12 <= 0 && !string.IsNullOrEmpty(EXTRACODE12))
                            {
                                if (!string.IsNullOrEmpty(_delAllowCode) && _delAllowCode.Length > 0)
                                    _delAllowCode = _delAllowCode + ", '" + EXTRACODE12.Trim() + "' ";
                                else
                                    _delAllowCode = _delAllowCode + "'" + EXTRACODE12.Trim() + "' ";
                            }
                            // Passes the built list, together with period, cycle and employee, to
                            // the custom deletion. This runs before any allowance row is written
                            // below.
                            bool _del = _rutype.DeleteDirectCustomTORMENEX(PERIOD, CYCLE, EMPCODE, _delAllowCode);
                            // Descriptions are looked up for all twelve codes, but only slots 3 to
                            // 12 are passed on to ExtraPayInsertToAllow.
                            ALLOWNME1 = GetExtraCodeDescription(EXTRACODE1);
                            ALLOWNME2 = GetExtraCodeDescription(EXTRACODE2);
                            ALLOWNME3 = GetExtraCodeDescription(EXTRACODE3);
                            ALLOWNME4 = GetExtraCodeDescription(EXTRACODE4);
                            ALLOWNME5 = GetExtraCodeDescription(EXTRACODE5);
                            ALLOWNME6 = GetExtraCodeDescription(EXTRACODE6);
                            ALLOWNME7 = GetExtraCodeDescription(EXTRACODE7);
                            ALLOWNME8 = GetExtraCodeDescription(EXTRACODE8);
                            ALLOWNME9 = GetExtraCodeDescription(EXTRACODE9);
                            ALLOWNME10 = GetExtraCodeDescription(EXTRACODE10);
                            ALLOWNME11 = GetExtraCodeDescription(EXTRACODE11);
                            ALLOWNME12 = GetExtraCodeDescription(EXTRACODE12);

                            // This comparison is case-sensitive, unlike the gate. A lowercase
                            // "hr..." pay type passes the gate but matches neither branch, so the
                            // loaded rates and amount are kept as they are. In the HR branch, all
                            // twelve extras are added to the hourly rate.
                            if (_PAY_TYPE.Substring(0, 2) == "HR")
                            {
                                _HOURLYRATE += (_EXTRASALARY1
                              + _EXTRASALARY2 + _EXTRASALARY3 + _EXTRASALARY4
                              + _EXTRASALARY5 + _EXTRASALARY6 + _EXTRASALARY7
                              + _EXTRASALARY8 + _EXTRASALARY9 + _EXTRASALARY10
                              + _EXTRASALARY11 + _EXTRASALARY12);
                                // Example: hourly rate 10 plus extras 1.5 and 0.25 gives 11.75.
                                // With HRSWORKPERDAY 8 the day rate is 94, and with frequency 160
                                // the amount is 1880.
                                _HOURLYRATE = Math.Round(_HOURLYRATE, 3, MidpointRounding.AwayFromZero);
                                _DAYRATE = Math.Round((HRSWORKPERDAY * _HOURLYRATE),3, MidpointRounding.AwayFromZero);
                                _AMOUNT = lib.FltRound(lib.FltRound((_PAY_FREQUENCY * _HOURLYRATE),8), 2);
                            }
                            else if (_PAY_TYPE.Substring(0, 1) == "D")
                            {
                                // In the daily branch, the extras raise the day rate and the
                                // hourly rate is derived from it. Example: day rate 100 plus
                                // extras of 20 gives 120. With HRSWORKPERDAY 8 the hourly rate is
                                // 15, and with frequency 22 the amount is 2640.
                                _DAYRATE += (_EXTRASALARY1
                                + _EXTRASALARY2 + _EXTRASALARY3 + _EXTRASALARY4
                                + _EXTRASALARY5 + _EXTRASALARY6 + _EXTRASALARY7
                                + _EXTRASALARY8 + _EXTRASALARY9 + _EXTRASALARY10
                                + _EXTRASALARY11 + _EXTRASALARY12);
                                _DAYRATE = Math.Round(_DAYRATE, 3, MidpointRounding.AwayFromZero);

                                // Guards the division; with zero hours per day the hourly rate is
                                // stored as 0.
                                if (HRSWORKPERDAY != 0)
                                    _HOURLYRATE = Math.Round((_DAYRATE / HRSWORKPERDAY),3, MidpointRounding.AwayFromZero);
                                else
                                    _HOURLYRATE = 0;
                                _AMOUNT = lib.FltRound(lib.FltRound((_PAY_FREQUENCY * _DAYRATE),8), 2);
                            }
                            if (Com.LAST_PAYMENT_DATE_STATUS)
                                _AMOUNT = 0;
                            // Overwrites the BASIC wage row with the recomputed amount, hourly
                            // rate, day rate and frequency.
                            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "BASIC", 0, _AMOUNT, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANY, _EMPLOYER_CPF_REF, "", "",
                          FCURR_CODE, 0, 0, 0, 0, 0, "", "BASIC SALARY", 0, 0, _HOURLYRATE, _DAYRATE, 0, 0, 0, 0, _PAY_FREQUENCY, false, BATCH_GROUP);

                            // Only an increase over the amount already recorded in
                            // Basic.MODIFYBASESALARY is added to the three wage totals; a decrease
                            // leaves them unchanged. Example: previously 2000, now 2640, so each
                            // total gains 640.
                            if ((_AMOUNT - Basic.MODIFYBASESALARY) > 0)
                            {
                                CPFWAGE += (_AMOUNT - Basic.MODIFYBASESALARY);
                                CPFORDWAGE += (_AMOUNT - Basic.MODIFYBASESALARY);
                                NCPFORDWAGE += (_AMOUNT - Basic.MODIFYBASESALARY);
                            }
                            // Basic.MODIFYBASESALARY is updated only after the difference is
                            // applied. A repeat call with the same amount therefore adds nothing
                            // more.
                            BASESALARY = lib.FltRound(lib.FltRound(_AMOUNT,8), 2);
                            Basic.MODIFYBASESALARY = BASESALARY;
                            CPFWAGE = lib.FltRound(lib.FltRound(CPFWAGE,8), 2);
                            CPFORDWAGE = lib.FltRound(lib.FltRound(CPFORDWAGE,8), 2);
                            NCPFORDWAGE = lib.FltRound(lib.FltRound(NCPFORDWAGE,8), 2);

                            // Slots 3 to 12 are written when their amount is nonzero, including
                            // negative, and not excluded. A negative amount is also in the
                            // deletion list, but the deletion ran first, so the row written here
                            // remains. _Ftemp starts at 0, so the stored frequency is just the
                            // summed OT frequencies.
                            if (_EXTRASALARY3 != 0 && EXcode3 == false)
                            {
                                double _Ftemp = 0;
                                ExtraPayInsertToAllow(_EXTRASALARY3, EXTRACODE3, ALLOWNME3, ref _Ftemp);
                            }
                            if (_EXTRASALARY4 != 0 && EXcode4 == false)
                            {
                                double _Ftemp = 0;
                                ExtraPayInsertToAllow(_EXTRASALARY4, EXTRACODE4, ALLOWNME4, ref _Ftemp);
                            }
                            if (_EXTRASALARY5 != 0 && EXcode5 == false)
                            {
                                double _Ftemp = 0;
                                ExtraPayInsertToAllow(_EXTRASALARY5, EXTRACODE5, ALLOWNME5, ref _Ftemp);
                            }
                            if (_EXTRASALARY6 != 0 && EXcode6 == false)
                            {
                                double _Ftemp = 0;
                                ExtraPayInsertToAllow(_EXTRASALARY6, EXTRACODE6, ALLOWNME6, ref _Ftemp);
                            }
                            if (_EXTRASALARY7 != 0 && EXcode7 == false)
                            {
                                double _Ftemp = 0;
                                ExtraPayInsertToAllow(_EXTRASALARY7, EXTRACODE7, ALLOWNME7, ref _Ftemp);
                            }
                            if (_EXTRASALARY8 != 0 && EXcode8 == false)
                            {
                                double _Ftemp = 0;
                                ExtraPayInsertToAllow(_EXTRASALARY8, EXTRACODE8, ALLOWNME8, ref _Ftemp);
                            }
                            if (_EXTRASALARY9 != 0 && EXcode9 == false)
                            {
                                double _Ftemp = 0;
                                ExtraPayInsertToAllow(_EXTRASALARY9, EXTRACODE9, ALLOWNME9, ref _Ftemp);
                            }
                            if (_EXTRASALARY10 != 0 && EXcode10 == false)
                            {
                                double _Ftemp = 0;
                                ExtraPayInsertToAllow(_EXTRASALARY10, EXTRACODE10, ALLOWNME10, ref _Ftemp);
                            }

                            if (_EXTRASALARY11 != 0 && EXcode11 == false)
                            {
                                double _Ftemp = 0;
                                ExtraPayInsertToAllow(_EXTRASALARY11, EXTRACODE11, ALLOWNME11, ref _Ftemp);
                            }
                            if (_EXTRASALARY12 != 0 && EXcode12 == false)
                            {
                                double _Ftemp = 0;
                                ExtraPayInsertToAllow(_EXTRASALARY12, EXTRACODE12, ALLOWNME12, ref _Ftemp);
                            }
                            // Reached only when every step above completed without throwing.
                            FUNC_RESULT = true;
                        }
                }
            }
            catch (Exception excep)
            {
                // The exception is swallowed and surfaces only as false. Writes already made, such
                // as the deletion or the BASIC update, are not undone by this method.
                string _errMsg = excep.Message;
                FUNC_RESULT = false;
            }
            _htrx = null;
            _pays = null;
            _emppros = null;
            return FUNC_RESULT;
        }

        /// <summary>
        /// Upserts one allowance row for the current period, cycle and employee. Its amount is
        /// dSalary times the summed frequency of the three OT rows read by ExtraPay. dFreq is
        /// passed by reference: ExtraPay adds those frequencies to it, and the total is stored as
        /// FREQUENCY. Returns false if anything in the try block throws.
        /// </summary>
        protected bool ExtraPayInsertToAllow(double dSalary, string sCode, string sDesc, ref double dFreq)
        {
            bool FUNC_RESULT = false;
            // Must run before the row fields are set, because dFreq is only complete after this
            // call.
            double Amount = ExtraPay(dSalary, ref dFreq);
            // Com is created on demand because MultipliedPosNeg is needed below when
            // _TORMENEX_ENABLED is set.
            if (Com == null)
                Com = new Core.COMPUTATIONS(EMPCODE, CYCLE, PERIOD, CONNECTIONS, TRANSACTIONS);

            AllowTrxGlobal_Obj = new Lorrerex.PayrollCore.DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            try
            {
                // An existing row for this code is updated in place; otherwise a new row is added,
                // so repeat runs do not duplicate the code.
                if (!AllowTrxGlobal_Obj.LoadByKey(PERIOD, CYCLE, EMPCODE, sCode, TRIAL_RAN))
                    AllowTrxGlobal_Obj.AddNew();
                else
                    AllowTrxGlobal_Obj.ID = AllowTrxGlobal_Obj.ID;

                AllowTrxGlobal_Obj.PERIOD = PERIOD;
                AllowTrxGlobal_Obj.CYCLE = CYCLE;
                AllowTrxGlobal_Obj.EMPCODE = EMPCODE;
                AllowTrxGlobal_Obj.NO = 0;
                AllowTrxGlobal_Obj.PAYCODE = sCode;
                // RATE holds the per-unit extra amount, while AMT_EE holds the rate multiplied by
                // the OT frequencies.
                AllowTrxGlobal_Obj.RATE = dSalary;
                AllowTrxGlobal_Obj.FREQUENCY = dFreq;
                AllowTrxGlobal_Obj.DESCR = sDesc;
                AllowTrxGlobal_Obj.COMPANY = _COMPANYCODE;
                AllowTrxGlobal_Obj.DEPARTMENT = _DEPARTMENT;
                AllowTrxGlobal_Obj.CATEGORY = _CATEGORY;
                AllowTrxGlobal_Obj.COSTCENTER = _COSTCENTER;
                AllowTrxGlobal_Obj.FCURR_CODE = _FCURR_CODE;
                AllowTrxGlobal_Obj.BATCH_GROUP = _BATCH_GROUP;
                AllowTrxGlobal_Obj.AMT_EE = Amount;
                AllowTrxGlobal_Obj.CPFREFERENCE = _EMPLOYER_CPF_REF;
                lib = new Lorrerex.PayrollCore.Lib.Library();
                // For COUNTRY "INDONESIA" the amount is rounded to whole units, away from zero.
                // For example, 1234.5 becomes 1235. Other countries go through lib.FltRound at 8
                // and then 2 digits.
                if (COUNTRY == "INDONESIA")
                {
                    AllowTrxGlobal_Obj.AMT_EE = Math.Round(AllowTrxGlobal_Obj.AMT_EE, 0, MidpointRounding.AwayFromZero);
                }
                else
                {
                    AllowTrxGlobal_Obj.AMT_EE = lib.FltRound(lib.FltRound(AllowTrxGlobal_Obj.AMT_EE, 8), 2);
                }

                // The sign comes only from Com.MultipliedPosNeg for this code and period, applied
                // to the absolute amount. A negative extra amount therefore ends up positive
                // unless that multiplier is negative.
                if (_TORMENEX_ENABLED)
                    AllowTrxGlobal_Obj.AMT_EE = Math.Abs(AllowTrxGlobal_Obj.AMT_EE) * Com.MultipliedPosNeg(sCode, PERIOD);



                // Stored as "T" or "F" from TRIAL_RUN, while the row lookups in this class use
                // TRIAL_RAN.
                AllowTrxGlobal_Obj.TRIAL_RUN = (TRIAL_RUN) ? "T" : "F";

                // The rate is forced to 1.0 when the row has no currency or its currency matches
                // FCURR_CODE; otherwise the row's existing rate is kept. FAMOUNT_EE is then AMT_EE
                // times that rate, so 150 at rate 1.0 stays 150.
                AllowTrxGlobal_Obj.EXCHANGE_RATE = ((string.IsNullOrEmpty(AllowTrxGlobal_Obj.FCURR_CODE) || FCURR_CODE.Trim() == AllowTrxGlobal_Obj.FCURR_CODE.Trim()) ? 1.0 : AllowTrxGlobal_Obj.EXCHANGE_RATE);
                AllowTrxGlobal_Obj.FAMOUNT_EE = AllowTrxGlobal_Obj.AMT_EE * AllowTrxGlobal_Obj.EXCHANGE_RATE;
                AllowTrxGlobal_Obj.Save(4);

                FUNC_RESULT = true;
            }
            catch
            {
                // Any failure, including one in Save, returns false; fields set before the failure
                // are not rolled back here.
                FUNC_RESULT = false;
            }
            return FUNC_RESULT;
        }

        /// <summary>
        /// Multiplies dAmount by the frequency of each of the "OT1.5C", "OT1.0C" and "OT2.0C" rows
        /// for this employee and period, adding each frequency into dTemp. Example: dAmount 5 with
        /// frequencies 4, none and 2 gives 20 + 10 = 30, and dTemp grows by 6. Missing rows add
        /// nothing, so with no rows the result is 0.
        /// </summary>
        protected double ExtraPay(double dAmount, ref double dTemp)
        {
            double FUNC_RESULT = 0;
            Lorrerex.PayrollCore.DataAccess._P_DTRXOT _ldrxot = new Lorrerex.PayrollCore.DataAccess._P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            if (_ldrxot.LoadByKey(PERIOD, CYCLE, EMPCODE, "OT1.5C", TRIAL_RAN))
            {
                dTemp = dTemp + _ldrxot.FREQUENCY;
                FUNC_RESULT = FUNC_RESULT + (_ldrxot.FREQUENCY * dAmount);
                // The running sum is rounded to 3 places after each row, and the final result to 2
                // places by lib.FltRound.
                FUNC_RESULT = Math.Round(FUNC_RESULT, 3, MidpointRounding.AwayFromZero);
            }
            // The data set is cleared between loads so the next LoadByKey starts from an empty
            // object.
            if (_ldrxot.RowCount > 0)
                _ldrxot.ClearDataSet();

            if (_ldrxot.LoadByKey(PERIOD, CYCLE, EMPCODE, "OT1.0C", TRIAL_RAN))
            {
                dTemp = dTemp + _ldrxot.FREQUENCY;
                FUNC_RESULT = FUNC_RESULT + (_ldrxot.FREQUENCY * dAmount);
                FUNC_RESULT = Math.Round(FUNC_RESULT, 3, MidpointRounding.AwayFromZero);
            }
            if (_ldrxot.RowCount > 0)
                _ldrxot.ClearDataSet();

            if (_ldrxot.LoadByKey(PERIOD, CYCLE, EMPCODE, "OT2.0C", TRIAL_RAN))
            {
                dTemp = dTemp + _ldrxot.FREQUENCY;
                FUNC_RESULT = FUNC_RESULT + (_ldrxot.FREQUENCY * dAmount);
                FUNC_RESULT = Math.Round(FUNC_RESULT, 3, MidpointRounding.AwayFromZero);
            }
            _ldrxot = null;
            lib = new Lib.Library();
            return lib.FltRound(FUNC_RESULT, 2);
        }

        /// <summary>
        /// Looks up the allowance by trimmed code and the first four characters of PERIOD. Returns
        /// its DESC, or an empty string when no match is found.
        /// </summary>
        protected string GetExtraCodeDescription(string sAllowanceCode)
        {
            string FUNC_RESULT = string.Empty;
            Lorrerex.PayrollCore.DataAccess._ALLOWNCE _alw = new Lorrerex.PayrollCore.DataAccess._ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            if (_alw.LoadByKey(sAllowanceCode.Trim(), PERIOD.Substring(0, 4)))
            {
                FUNC_RESULT = _alw.DESC;
            }
            return FUNC_RESULT;
        }

        /// <summary>
        /// Adds dAmount into the class-level wage accumulators according to the allowance's flags
        /// for the code and the first four characters of PERIOD. An unknown code changes nothing.
        /// </summary>
        protected void RecomputeGlobals(string sAllowanceCode, int No, double dAmount)
        {
            double _dtemp = 0;
            Lorrerex.PayrollCore.DataAccess._ALLOWNCE _alw = new Lorrerex.PayrollCore.DataAccess._ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            if (_alw.LoadByKey(sAllowanceCode.Trim(), PERIOD.Substring(0, 4)))
            {
                // Allowances flagged IS_NPITEM "T", or with a MULTI_CURR value other than blank or
                // "NONE", are left out of every total.
                if (_alw.IS_NPITEM == "T")
                    return;
                if (_alw.MULTI_CURR != null)
                    if (_alw.MULTI_CURR.Trim() != "" && _alw.MULTI_CURR.Trim() != "NONE")
                        return;

                // Prorated allowances go to NBONUSUNIONWAGE in cycle "B" and to NUNIONWAGE in any
                // other cycle.
                if (_alw.IS_PRORATE == "T")
                {
                    if (CYCLE == "B")
                        NBONUSUNIONWAGE += dAmount;
                    else
                        NUNIONWAGE += dAmount;
                }
                if (_alw.IS_OT == "T")
                {
                    if (sAllowanceCode == "NWC")
                        _dtemp += GetFixAllowEmp(sAllowanceCode, No, dAmount);
                    else
                        _dtemp += dAmount;
                }
                if (_alw.IS_PCB == "T")
                    NMSOWAGE += dAmount;
                // A positive amount on a code starting with "@$" counts toward NTOTALCPFALLW. So
                // does a negative amount flagged IS_GROSS "A", counted as its absolute value.
                // Example: "@$X" with 50 adds 50; an IS_GROSS "A" item with -30 adds 30.
                if (dAmount > 0 && (sAllowanceCode.Length >= 2 && sAllowanceCode.Substring(0, 2) == "@$"))
                    NTOTALCPFALLW += dAmount;
                else if (_alw.IS_GROSS == "A" && dAmount < 0)
                    NTOTALCPFALLW += Math.Abs(dAmount);
                // IS_FUND "O" feeds CPFWAGE and CPFORDWAGE, and "A" feeds CPFAWWAGE and CPFWAGE.
                // Any other value sends only positive amounts to NONCPFWAGE, so negative ones are
                // dropped there.
                if (_alw.IS_FUND == "O")
                {
                    CPFWAGE += dAmount;
                    CPFORDWAGE += dAmount;
                }
                else if (_alw.IS_FUND == "A")
                {
                    CPFAWWAGE += dAmount;
                    CPFWAGE += dAmount;
                }
                else if (dAmount > 0)
                    NONCPFWAGE += dAmount;

                if (_alw.IS_FUND == "N" && _alw.IS_VOL == "T")
                    NTSDFWAGE += dAmount;
                // When _IS_FIX_NPL is "T", the amount added comes from GetFixAllowEmp instead of
                // dAmount; the group subtotal below follows the same rule with _IS_FIX_GRP.
                if (_alw.IS_NPL == "T")
                {
                    if (_IS_FIX_NPL == "T")
                        ALLOWANCESUBNPL += GetFixAllowEmp(sAllowanceCode, No, dAmount);
                    else
                        ALLOWANCESUBNPL += dAmount;
                }
                if (_alw.IS_GRP == "T")
                {
                    if (_IS_FIX_GRP == "T")
                        ALLOWANCESUBGRP += GetFixAllowEmp(sAllowanceCode, No, dAmount);
                    else
                        ALLOWANCESUBGRP += dAmount;
                }
            }
            _alw = null;
        }

        /// <summary>
        /// Adds up approved leave for _CLEAVE_CODE up to the period end date into the ten _LV
        /// counters, which are reset first. Each newly counted row is stamped with this PERIOD and
        /// CYCLE and saved. Returns total days plus total hours. Example: one approved "C" row with
        /// DAY 1 and HOUR 0.5 gives _LVCDAY 1.5 and a result of 1.5.
        /// </summary>
        public double Get_Leave_Day()
        {
            Lorrerex.PayrollCore.DataAccess._LEAV_TRX _ilt = new Lorrerex.PayrollCore.DataAccess._LEAV_TRX(CONNECTIONS, TRANSACTIONS);
            _LVCHOUR = 0;
            _LVLHOUR = 0;
            _LVCDAY = 0;
            _LVLDAY = 0;
            _LVDAY = 0;
            _LVHOUR = 0;
            _LVXDAY = 0;
            _LVXHOUR = 0;
            _LVXODAY = 0;
            _LVXOHOUR = 0;
            DateTime dToday = Com.PERIODENDDATE;
            DateTime dFrom = Com.PERIODSTARTDATE;
            // Holds the AUTOIDs stamped in the first pass, so the second pass cannot count the
            // same row twice.
            System.Collections.Generic.HashSet<string> _linkedIds = new System.Collections.Generic.HashSet<string>();
            string sLeaveType = "LEAVE";

            if (EMPSTATUS != "AC" && EMPSTATUS != "NH")
            {
                sLeaveType = Com.PAY_GROUP;
            }

            if (_ilt.LoadByKeyLessEqual(_EMPCODE, _CLEAVE_CODE, dToday))
            {
                for (int i = 0; i < _ilt.RowCount; i++)
                {
                    if (!string.IsNullOrEmpty(_ilt.APPROVED) && _ilt.APPROVED == "Y")
                    {
                        // Only rows not yet tied to a pay period and cycle are counted in this
                        // pass.
                        if (string.IsNullOrEmpty(_ilt.PAY_CYCLE) && string.IsNullOrEmpty(_ilt.PAY_PERIOD))
                        {
                            if (_ilt.C_L_TYPE == "C")
                            {
                                _LVCDAY += _ilt.DAY;
                                _LVCHOUR += _ilt.HOUR;
                            }
                            else if (_ilt.C_L_TYPE == "N")
                            {
                                _LVXDAY += _ilt.DAY;
                                _LVXHOUR += _ilt.HOUR;
                            }
                            else if (_ilt.C_L_TYPE == "O")
                            {
                                _LVXODAY += _ilt.DAY;
                                _LVXOHOUR += _ilt.HOUR;
                            }
                            else if (_ilt.C_L_TYPE == "L")
                            {
                                _LVLDAY += _ilt.DAY;
                                _LVLHOUR += _ilt.HOUR;
                            }

                            _LVDAY += _ilt.DAY;
                            _LVHOUR += _ilt.HOUR;

                            _ilt.AUTOID = _ilt.AUTOID;
                            // Rows whose C_L_TYPE is empty or "X" still add to _LVDAY and _LVHOUR,
                            // but their period and cycle stay empty. Such rows are picked up again
                            // on a later call.
                            _ilt.PAY_PERIOD = (!string.IsNullOrEmpty(_ilt.C_L_TYPE) && _ilt.C_L_TYPE != "X" ? PERIOD : "");
                            _ilt.PAY_CYCLE = (!string.IsNullOrEmpty(_ilt.C_L_TYPE) && _ilt.C_L_TYPE != "X") ? CYCLE : "";
                            _linkedIds.Add(Convert.ToString(_ilt.AUTOID));
                            _ilt.Save(1);
                        }
                    }
                    // The cursor is advanced explicitly; the loop counter only limits the number
                    // of iterations.
                    _ilt.MoveNext();
                }
            }
            if (!_RECALC)
            {
                if (_RELOADBASIC)
                {
                    // Clears the rows of the first pass before the second load reuses the same
                    // object.
                    if (_ilt != null && _ilt.RowCount > 0) _ilt.ClearDataSet();

                    if (_ilt.LoadByKeyLessEqualAndPeriod(_EMPCODE, _CLEAVE_CODE, dToday, PERIOD, CYCLE))
                    {
                        for (int i = 0; i < _ilt.RowCount; i++)
                        {
                            if (!string.IsNullOrEmpty(_ilt.APPROVED) && _ilt.APPROVED == "Y")
                            {
                                // Rows already stamped, and not stamped in the first pass, are
                                // counted into the "C" totals whatever their C_L_TYPE, then
                                // restamped with this PERIOD and CYCLE.
                                if (!string.IsNullOrEmpty(_ilt.PAY_CYCLE) && !string.IsNullOrEmpty(_ilt.PAY_PERIOD) && !_linkedIds.Contains(Convert.ToString(_ilt.AUTOID)))
                                {
                                    _LVCDAY += _ilt.DAY;
                                    _LVCHOUR += _ilt.HOUR;
                                    _LVDAY += _ilt.DAY;
                                    _LVHOUR += _ilt.HOUR;

                                    _ilt.AUTOID = _ilt.AUTOID;
                                    _ilt.PAY_PERIOD = PERIOD;
                                    _ilt.PAY_CYCLE = CYCLE;
                                    _ilt.Save(1);
                                }
                            }
                            _ilt.MoveNext();
                        }
                    }
                }
            }
            // Hour totals are folded into the matching day totals, so each _LV...DAY value ends as
            // its day sum plus its hour sum.
            _LVLDAY += _LVLHOUR;
            _LVCDAY += _LVCHOUR;
            _LVXDAY += _LVXHOUR;
            _LVXODAY += _LVXOHOUR;
            _ilt = null;

            return _LVDAY + _LVHOUR;
        }

        /// <summary>
        /// Returns true when a record loaded by LoadByKeyNPLLCheck has a PROGRESSION_DATE whose
        /// lib.MonthDateDiff from the first of the period is nonzero. Returns false when no record
        /// loads or the difference is 0. This method uses the lib field without creating it, so lib
        /// must already be set by an earlier call.
        /// </summary>
        private bool NPL_OldNewSalaryCheck()
        {
            bool FUNC_RESULT = false;
            Lorrerex.PayrollCore.DataAccess._EMP_PROS _emppros = new Lorrerex.PayrollCore.DataAccess._EMP_PROS(CONNECTIONS, TRANSACTIONS);
            // Passes characters five and six of PERIOD, "01" and the first four characters to
            // lib.ResetDateTime, so PERIOD must be at least six characters long.
            DateTime _1stDateOfPeriod = lib.ResetDateTime(PERIOD.Substring(4, 2), "01", PERIOD.Substring(0, 4));
            if (_emppros.LoadByKeyNPLLCheck(EMPCODE, PERIOD))
            {
                if (lib.MonthDateDiff(_emppros.PROGRESSION_DATE, _1stDateOfPeriod) != 0)
                {
                    FUNC_RESULT = true;
                }
            }
            _emppros = null;
            return FUNC_RESULT;
        }
    }
}
