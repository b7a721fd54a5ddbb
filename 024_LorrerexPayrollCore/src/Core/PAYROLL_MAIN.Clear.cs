/*
 * Clears, zeroes or trims an employee's payroll transaction rows for the instance's PERIOD, CYCLE
 * and EMPCODE, and looks up period-dependent CPF thresholds, as part of the PAYROLL_MAIN partial
 * class. Every method that touches data passes the shared CONNECTIONS and TRANSACTIONS into the
 * data objects it creates. Clear_AllTrxTrial alone takes the keys as arguments. Clear_AllwCode
 * walks allowance rows, calls SetZero on codes that match, rewrites the ADJU row in audit mode and
 * reports whether any allowance matched. ComputeOTMax adds OtherOTHRS to the current overtime
 * hours, takes any excess over the ceiling off the overtime rows and records each slice in
 * TArrays. The remaining Clear_* methods delete rows of the table named by tablename, selected by
 * TRANSTYPE, and some also delete BANKTRX and YTDEMPL rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;

using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.PayrollCore.Core
{
    public partial class PAYROLL_MAIN
    {
        /// <summary>
        /// Returns true when at least one allowance row's code is found by AllowanceCodeCount or
        /// has a non-blank FORMULA_CODE. The audit and refund-code steps below run after the row
        /// walk and reuse the same pAW object.
        /// </summary>
        protected bool Clear_AllwCode()
        {
            string cCODE1, cCODE2;
            bool lReturn = false;
            _P_DTRXAW pAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);
            AdvanceDAL advanceDAL = new AdvanceDAL();
            _ALLOWNCE pAL = new _ALLOWNCE(CONNECTIONS, TRANSACTIONS);
            _EMP_ALW pei = new _EMP_ALW(CONNECTIONS, TRANSACTIONS);
            DbConnect dbCon = new DbConnect();
            dbCon.dbConn = CONNECTIONS;
            dbCon.dbTrans = TRANSACTIONS;
            // When nothing loads, the row walk is skipped and lReturn stays false. The audit block
            // below still runs, but the refund-code block does not.
            if (pAW.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                pAW.Rewind();

                // The counter only bounds the walk. The current row is moved by MoveNext at the
                // end of each pass, starting from the row Rewind selects.
                for (int i = 1; i <= pAW.RowCount; i++)
                {
                    // Empties the allowance set so each pass's LoadByKey starts from no rows.
                    if (pAL != null && pAL.RowCount > 0)
                        pAL.ClearDataSet();

                    // The ?? "" treats a null _NK_NO as not "T". These two checks are separate
                    // from the allowance tests below, so a UNION or ADJU row can reach SetZero a
                    // second time in the same pass.
                    if ((_NK_NO ?? "") == "T" && pAW.PAYCODE.Trim() == "UNION")
                    {
                        SetZero("UNION");
                    }
                    else if (pAW.PAYCODE.Trim() == "ADJU" && _AUDIT == "T")
                    {
                        SetZero("ADJU");
                    }

                    //for allowance claims tracked by allowance code base instead of payroll flag.
                    Allowance oAlw = new Allowance();
                    oAlw.Code = pAW.PAYCODE.Trim();

                    // A row whose code is counted by AllowanceCodeCount is zeroed and sets
                    // lReturn. The formula check runs only when the count is 0.
                    if (advanceDAL.AllowanceCodeCount(oAlw, dbCon) > 0)
                    {
                        lReturn = true;
                        SetZero(pAW.PAYCODE.Trim());
                    }
                    else
                    {
                        // The allowance is keyed on the trimmed pay code and the first four
                        // characters of PERIOD; for example, PERIOD 200412 looks up "2004". The
                        // FORMULA_CODE tests run only after a successful load, because &&
                        // short-circuits.
                        if (pAL.LoadByKey(pAW.PAYCODE.Trim(), PERIOD.Substring(0, 4)) && pAL.FORMULA_CODE != null && pAL.FORMULA_CODE.Trim() != "")
                        {
                            lReturn = true;
                            SetZero(pAW.PAYCODE.Trim());
                        }
                    }
                    pAW.MoveNext();
                }
            }

            // Runs whether or not any allowance rows were loaded above.
            if (_AUDIT == "T")
            {
                // Only an ADJU amount stored for this employee under NMONTH and NYEAR leads to
                // writing the ADJU transaction row.
                if (pei.LoadByKey(EMPCODE, "ADJU", NMONTH, NYEAR))
                {
                    // Clears the allowance rows from pAW so the ADJU lookup below starts from an
                    // empty set.
                    if (pAW != null && pAW.RowCount > 0)
                        pAW.ClearDataSet();

                    // When no ADJU row exists yet, AddNew supplies an empty row for the
                    // assignments below to fill.
                    if (!pAW.LoadByKey(PERIOD, CYCLE, EMPCODE, "ADJU", TRIAL_RAN))
                        pAW.AddNew();
                    else
                        pAW.ID = pAW.ID;

                    pAW.NO = pAW.NO;
                    pAW.RATE = pAW.RATE;
                    pAW.DESCR = pAW.DESCR;
                    pAW.FREQUENCY = pAW.FREQUENCY;
                    pAW.EMPCODE = EMPCODE;
                    pAW.PERIOD = PERIOD;
                    pAW.CYCLE = CYCLE;
                    // The employee amount is the stored ADJU amount rounded to two decimals by
                    // lib.FltRound.
                    pAW.AMT_EE = lib.FltRound(pei.AMT, 2);
                    pAW.PAYCODE = "ADJU";
                    pAW.BATCH_GROUP = _BATCH_GROUP;
                    // The boolean TRIAL_RUN is stored as the text "T" or "F".
                    if (TRIAL_RUN)
                        pAW.TRIAL_RUN = "T";
                    else
                        pAW.TRIAL_RUN = "F";
                    // A blank row currency gives rate 1. Otherwise the stored rate is kept only
                    // when the row's currency differs from FCURR_CODE; for example, FCURR_CODE
                    // "SGD" with a row currency of "USD" keeps the row's rate, and a row currency
                    // of "SGD" resets it to 1.
                    if (string.IsNullOrEmpty(pAW.FCURR_CODE))
                    {
                        pAW.EXCHANGE_RATE = 1.0000;
                    }
                    else
                    {
                        pAW.EXCHANGE_RATE = FCURR_CODE.Trim() != pAW.FCURR_CODE.Trim() ? pAW.EXCHANGE_RATE : 1.0000;
                    }
                    pAW.CPFREFERENCE = _EMPLOYER_CPF_REF;
                    pAW.Save(1);
                }
            }

            // Requires a matched allowance above and at least one refund code that is not the
            // empty string. A null code also counts as set here.
            if (lReturn && (_RFUND_CODE1 != "" || _RFUND_CODE2 != ""))
            {
                cCODE1 = _RFUND_CODE1;
                cCODE2 = _RFUND_CODE2;
                // pAW holds whatever its last load left: the allowance rows, or the reloaded ADJU
                // set when the audit branch ran and found an amount.
                if (pAW != null && pAW.RowCount > 0)
                    pAW.Rewind();
                for (int _II = 1; _II <= pAW.RowCount; _II++)
                {
                    // The comparison is exact and untrimmed. A row is zeroed only when its code
                    // equals the configured refund code and is one of MOSQ, SINDA, CDAC or EUCF;
                    // for example, _RFUND_CODE1 "CDAC" zeroes a CDAC row, while a refund code
                    // outside those four never zeroes anything.
                    if (pAW.PAYCODE == cCODE1 && (pAW.PAYCODE == "MOSQ" || pAW.PAYCODE == "SINDA" || pAW.PAYCODE == "CDAC" || pAW.PAYCODE == "EUCF"))
                    {
                        SetZero(pAW.PAYCODE.Trim());
                    }

                    if (pAW.PAYCODE == cCODE2 && (pAW.PAYCODE == "MOSQ" || pAW.PAYCODE == "SINDA" || pAW.PAYCODE == "CDAC" || pAW.PAYCODE == "EUCF"))
                    {
                        SetZero(pAW.PAYCODE.Trim());
                    }

                    pAW.MoveNext();
                }
            }
            return lReturn;
        }

        /// <summary>
        /// Works through side effects only. It saves reduced FREQUENCY values on the overtime rows
        /// and fills TArrays with up to 16 (OT_TYPE, hours) slices taken off them. Column 0 holds
        /// the numeric OT_TYPE and column 1 holds the hours.
        /// </summary>
        protected void ComputeOTMax()
        {

            int _II = 0;
            double nTOT_HRS = 0;
            _P_DTRXOT pOT;

            if (CUSTOMID1 == "OTCAPPING")
            {
                _P_DTRXAW pAW = new _P_DTRXAW(CONNECTIONS, TRANSACTIONS);

                //Clear the previous computed "overtime" overflow.
                if (pAW.LoadByKey(PERIOD, CYCLE, EMPCODE, "OTDED", TRIAL_RAN))
                {
                    pAW.ID = pAW.ID;
                    pAW.DeleteCurrentRow();
                    pAW.Save(0);
                }
            }

            int nii;


            // A new double array already holds zeros, and the loop then writes zero to every one
            // of the 16 rows again.
            TArrays = new double[16, 2];
            _II = 0;
            while (!(_II > 15))
            {
                TArrays[_II, 0] = 0;
                TArrays[_II, 1] = 0;
                _II += 1;
            }

            // The ceiling comes from OT_HRS_CEILING. Only under OTCAPPING, and only when
            // HRSWORKPERYEAR equals 1976, is it replaced by 72.
            NMAXHOUR = OT_HRS_CEILING;

            if (CUSTOMID1 == "OTCAPPING")
            {
                if (HRSWORKPERYEAR == 1976)
                {
                    NMAXHOUR = 72;
                }
            }

            // The total starts from OtherOTHRS and then adds the FREQUENCY of every overtime row
            // for this cycle.
            nTOT_HRS = OtherOTHRS();
            pOT = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);

            // The sum loop does not call Rewind and relies on LoadByKey leaving the first row
            // current. When nothing loads, RowCount is 0 and the trimming walks below are skipped.
            if (pOT.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                //---If current month overtime ot_hrs is not entered into records yet.
                for (int _II_Tmp1 = 0; _II_Tmp1 < pOT.RowCount; _II_Tmp1++)
                {
                    nTOT_HRS = nTOT_HRS + pOT.FREQUENCY;
                    pOT.MoveNext();
                }
            }

            _II = 0;

            // Example: ceiling 72, OtherOTHRS 0, and rows of 40 and 50 hours give a total of 90
            // and an excess of 18. The first row absorbs all of it, ends at 22 hours, and slot 0
            // receives 18 hours.
            if (nTOT_HRS > NMAXHOUR)
            {

                // From here on, nTOT_HRS holds the excess still to remove, not the total.
                nTOT_HRS = nTOT_HRS - NMAXHOUR;

                if (CUSTOMID1 == "OTCAPPING")
                {

                    // Same walk as the non-capping branch below, except that it also replaces a
                    // zero RATE with 1 when FCURR_CODE is "SGD", and it sets CPFREFERENCE only on
                    // rows that are fully consumed.
                    if (pOT != null && pOT.RowCount > 0)
                    {
                        pOT.Rewind();
                        for (nii = 0; nii < pOT.RowCount; ++nii)
                        {
                            pOT.PERIOD = pOT.PERIOD;
                            pOT.CYCLE = pOT.CYCLE;
                            pOT.EMPCODE = pOT.EMPCODE;
                            pOT.PAYCODE = pOT.PAYCODE;
                            pOT.AMT_EE = pOT.AMT_EE;
                            pOT.RATE = pOT.RATE;
                            pOT.DESCR = pOT.DESCR;
                            pOT.FACTOR = pOT.FACTOR;
                            pOT.OT_TYPE = pOT.OT_TYPE;
                            pOT.NO = pOT.NO;
                            pOT.ID = pOT.ID;
                            pOT.BATCH_GROUP = _BATCH_GROUP;
                            if (TRIAL_RUN)
                                pOT.TRIAL_RUN = "T";
                            else
                                pOT.TRIAL_RUN = "F";

                            if (FCURR_CODE == "SGD" && pOT.RATE == 0)
                                pOT.RATE = 1;

                            // Rows with zero hours are passed over without any change to TArrays.
                            if (pOT.FREQUENCY != 0)
                            {
                                if (nTOT_HRS == 0)
                                    break;

                                // This row can absorb all of the remaining excess. Its slice is
                                // recorded, its FREQUENCY is reduced by the excess, it is saved
                                // and the walk stops.
                                if ((pOT.FREQUENCY - nTOT_HRS) >= 0)
                                {
                                    Library lib = new Library();
                                    // The slot index advances only when the current slot already
                                    // holds hours, so the first slice lands in slot 0. A
                                    // seventeenth slice would index past row 15 and throw
                                    // IndexOutOfRangeException.
                                    if (TArrays[_II, 1] != 0)
                                        _II += 1;
                                    TArrays[_II, 1] = nTOT_HRS;
                                    // A numeric OT_TYPE is stored as the slice's type and anything
                                    // else stores 0. A conversion failure is rethrown with the
                                    // fixed message text plus the original message.
                                    if (lib.isNumeric(pOT.OT_TYPE, NumberStyles.Float))
                                    {
                                        try
                                        {
                                            TArrays[_II, 0] = System.Convert.ToDouble(pOT.OT_TYPE);
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("P_HTRX.OT_TYPE variable data error. Payrollmain.cs(ln:9466). " + ex.Message);
                                        }
                                    }
                                    else
                                        TArrays[_II, 0] = 0;
                                    pOT.FREQUENCY = pOT.FREQUENCY - nTOT_HRS;
                                    pOT.Save(1);
                                    break;
                                }
                                else
                                {
                                    // This row holds fewer hours than the excess. All of its hours
                                    // become a slice, the excess shrinks by that amount, the row
                                    // is set to 0 hours and saved, and the walk moves to the next
                                    // row.
                                    Library lib = new Library();
                                    if (TArrays[_II, 1] != 0)
                                        _II += 1;
                                    TArrays[_II, 1] = pOT.FREQUENCY;
                                    if (lib.isNumeric(pOT.OT_TYPE, NumberStyles.Float))
                                    {
                                        try
                                        {
                                            TArrays[_II, 0] = System.Convert.ToDouble(pOT.OT_TYPE);
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("P_HTRX.OT_TYPE variable data error. Payrollmain.cs(ln:9488). " + ex.Message);
                                        }
                                    }
                                    else
                                        TArrays[_II, 0] = 0;
                                    nTOT_HRS = nTOT_HRS - pOT.FREQUENCY;
                                    pOT.FREQUENCY = 0;
                                    // To add payroll apply the cpf reference
                                    pOT.CPFREFERENCE = _EMPLOYER_CPF_REF;
                                    pOT.Save(1);
                                    pOT.MoveNext();
                                }
                            }
                            else
                            {
                                pOT.MoveNext();
                            }
                        }
                    }
                }
                else
                {

                    // Uses the class-level lib rather than a local Library, and sets CPFREFERENCE
                    // on both the partial and the full-consumption paths.
                    if (pOT != null && pOT.RowCount > 0)
                    {
                        pOT.Rewind();
                        for (nii = 0; nii < pOT.RowCount; ++nii)
                        {
                            pOT.PERIOD = pOT.PERIOD;
                            pOT.CYCLE = pOT.CYCLE;
                            pOT.EMPCODE = pOT.EMPCODE;
                            pOT.PAYCODE = pOT.PAYCODE;
                            pOT.AMT_EE = pOT.AMT_EE;
                            pOT.RATE = pOT.RATE;
                            pOT.DESCR = pOT.DESCR;
                            pOT.FACTOR = pOT.FACTOR;
                            pOT.OT_TYPE = pOT.OT_TYPE;
                            pOT.NO = pOT.NO;
                            pOT.ID = pOT.ID;
                            pOT.BATCH_GROUP = _BATCH_GROUP;
                            if (TRIAL_RUN)
                                pOT.TRIAL_RUN = "T";
                            else
                                pOT.TRIAL_RUN = "F";

                            if (pOT.FREQUENCY != 0)
                            {
                                if (nTOT_HRS == 0)
                                    break;

                                if ((pOT.FREQUENCY - nTOT_HRS) >= 0)
                                {
                                    if (TArrays[_II, 1] != 0)
                                        _II += 1;
                                    TArrays[_II, 1] = nTOT_HRS;
                                    if (lib.isNumeric(pOT.OT_TYPE, NumberStyles.Float))
                                    {
                                        try
                                        {
                                            TArrays[_II, 0] = System.Convert.ToDouble(pOT.OT_TYPE);
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("P_HTRX.OT_TYPE variable data error. Payrollmain.cs(ln:9546). " + ex.Message);
                                        }
                                    }
                                    else
                                        TArrays[_II, 0] = 0;
                                    pOT.FREQUENCY = pOT.FREQUENCY - nTOT_HRS;
                                    //To add payroll appaly the cpf reference
                                    pOT.CPFREFERENCE = _EMPLOYER_CPF_REF;
                                    pOT.Save(1);
                                    break;
                                }
                                else
                                {
                                    // Example: ceiling 72, OtherOTHRS 50, and rows of 10 and 30
                                    // hours give an excess of 18. The first row is zeroed into
                                    // slot 0 with 10 hours. The second row then records the
                                    // remaining 8 in slot 1 and keeps 22 hours.
                                    if (TArrays[_II, 1] != 0)
                                        _II++;
                                    TArrays[_II, 1] = pOT.FREQUENCY;
                                    if (lib.isNumeric(pOT.OT_TYPE, NumberStyles.Float))
                                    {
                                        try
                                        {
                                            TArrays[_II, 0] = System.Convert.ToDouble(pOT.OT_TYPE);
                                        }
                                        catch (Exception ex)
                                        {
                                            throw new Exception("P_HTRX.OT_TYPE variable data error. Payrollmain.cs(ln:9568). " + ex.Message);
                                        }
                                    }
                                    else
                                        TArrays[_II, 0] = 0;
                                    nTOT_HRS -= pOT.FREQUENCY;
                                    pOT.FREQUENCY = 0;
                                    pOT.CPFREFERENCE = _EMPLOYER_CPF_REF;
                                    pOT.Save(1);
                                    pOT.MoveNext();
                                }
                            }
                            else
                            {
                                pOT.MoveNext();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the FREQUENCY of the single row that LoadByFreqNotCycle leaves current, or 0
        /// when it loads nothing. It does not add up several rows.
        /// </summary>
        protected double OtherOTHRS()
        {
            double nSum = 0;
            _P_DTRXOT pXOT = new _P_DTRXOT(CONNECTIONS, TRANSACTIONS);
            if (pXOT.LoadByFreqNotCycle(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
            {
                nSum = pXOT.FREQUENCY;
            }
            return nSum;
        }

        /// <summary>
        /// Captures the employee's bank adjustment details into the globals and Cpf before deleting
        /// this period's BANKTRX rows, because reading them after pBk.DeleteDirect1 would find
        /// nothing. It then deletes the P_HTRX, BANKTRX and YTDEMPL rows and updates LEAV_TRX.
        /// </summary>
        protected void Clear_AllTrx()
        {

            try
            {
                DbConnect dbCon = new DbConnect();
                dbCon.dbConn = CONNECTIONS;
                dbCon.dbTrans = TRANSACTIONS;
                dbCon.DbSource = DbSource.PACKAGE;

                // Reset first, so they stay empty when no adjustment row exists or the query
                // fails.
                GLOBAL_ADJ_INDICATOR_BANK_ID = string.Empty;
                GLOBAL_ADJ_INDICATOR_BANK_AC_NO = string.Empty;

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("PERIOD", PERIOD);
                parameters.Add("CYCLE", CYCLE);
                parameters.Add("EMPCODE", EMPCODE);

                DataTable dtBankAdj = new DataTable();

                // Only the values are bound as named parameters, using the provider prefix from
                // GetParamSyntax. The ADJ_INDICATOR filter is a literal in the SQL and is checked
                // again per row below.
                string SQLBankAdj = "SELECT ADJ_INDICATOR, BANK_ID, BANK_AC_NO FROM BANKTRX "
                    + "WHERE EMP_NO=" + dbCon.GetParamSyntax() + "EMPCODE AND PERIOD=" + dbCon.GetParamSyntax()
                    + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND ADJ_INDICATOR='1' ";

                bool returnvalBankAdj = dbCon.FillTable(SQLBankAdj, true, ref dtBankAdj, parameters);

                if (returnvalBankAdj)
                {
                    // Each matching row overwrites the globals, so when several rows match, the
                    // last one returned wins.
                    for (int index = 0; index < dtBankAdj.Rows.Count; index++)
                    {
                        if (!string.IsNullOrEmpty(dtBankAdj.Rows[index]["ADJ_INDICATOR"].ToString()) && dtBankAdj.Rows[index]["ADJ_INDICATOR"].ToString().Trim() == "1")
                        {
                            GLOBAL_ADJ_INDICATOR_BANK_ID = !string.IsNullOrEmpty(dtBankAdj.Rows[index]["BANK_ID"].ToString()) ? dtBankAdj.Rows[index]["BANK_ID"].ToString().Trim() : string.Empty;
                            GLOBAL_ADJ_INDICATOR_BANK_AC_NO = !string.IsNullOrEmpty(dtBankAdj.Rows[index]["BANK_AC_NO"].ToString()) ? dtBankAdj.Rows[index]["BANK_AC_NO"].ToString().Trim() : string.Empty;
                        }
                    }
                }

                dbCon = null;

                // An existing Cpf object is reused, and only its two bank fields are refreshed.
                if (Cpf == null)
                    Cpf = new CPF(PERIOD, CYCLE, EMPCODE, CONNECTIONS, TRANSACTIONS);

                Cpf.GLOBAL_ADJ_INDICATOR_BANK_ID = GLOBAL_ADJ_INDICATOR_BANK_ID;
                Cpf.GLOBAL_ADJ_INDICATOR_BANK_AC_NO = GLOBAL_ADJ_INDICATOR_BANK_AC_NO;

                _P_HTRX pHt = new _P_HTRX(CONNECTIONS, TRANSACTIONS);
                // The delete helpers take their keys in different orders; P_HTRX and YTDEMPL take
                // (EMPCODE, CYCLE, PERIOD) and BANKTRX takes (PERIOD, CYCLE, EMPCODE). Keep these
                // orders when editing. Only the P_HTRX delete is also keyed on BATCH_GROUP.
                pHt.DeleteDirect1(EMPCODE, CYCLE, PERIOD, BATCH_GROUP);

                _BANKTRX pBk = new _BANKTRX(CONNECTIONS, TRANSACTIONS);
                pBk.DeleteDirect1(PERIOD, CYCLE, EMPCODE);

                _YTDEMPL pY = new _YTDEMPL(CONNECTIONS, TRANSACTIONS);
                pY.DeleteDirect1(EMPCODE, CYCLE, PERIOD);

                _LEAV_TRX pL = new _LEAV_TRX(CONNECTIONS, TRANSACTIONS);
                // Leave transactions are updated rather than deleted.
                pL.UpdateDirect1(EMPCODE, CYCLE, PERIOD);
            }
            catch (Exception ex)
            {
                // Logs the message under the SYSTEM-YTDEMPL and CLEAR tags, then rethrows with
                // throw; so the caller sees the original exception and stack trace.
                MESSAGELOG mLOG = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                mLOG.LogThis(ex.Message, 0, "PAYROLLMAIN.CS", PERIOD, CYCLE, "SYSTEM-YTDEMPL", "CLEAR");
                mLOG = null;
                throw;
            }
        }

        /// <summary>
        /// Clears the trial-run transaction records of an employee for the period and cycle.
        /// </summary>
        public void Clear_AllTrxTrial(string EMPCODE, string PERIOD, string CYCLE)
        {

            // The EMPCODE, PERIOD and CYCLE parameters hide the instance fields of the same names,
            // so this delete uses the caller's values while still using the instance's connection
            // and transaction.
            DbConnect dbCon = new DbConnect();
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters = new Dictionary<string, object>();
            parameters.Add("PERIOD", PERIOD);
            parameters.Add("CYCLE", CYCLE);
            parameters.Add("EMPCODE", EMPCODE);
            parameters.Add("TRIAL_RUN", "T");
            dbCon.dbConn = CONNECTIONS;
            dbCon.dbTrans = TRANSACTIONS;
            dbCon.DbSource = DbSource.PACKAGE;
            // The table name comes from the tablename member and is joined into the SQL text,
            // while the four keys are bound as parameters. Only rows whose TRIAL_RUN is "T" are
            // removed.
            dbCon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE AND TRIAL_RUN=" + dbCon.GetParamSyntax() + "TRIAL_RUN ", true, parameters);
            dbCon = null;
        }

        /// <summary>
        /// Deletes this employee's ALLOW rows from tablename for the current PERIOD and CYCLE. The
        /// following Clear_* methods repeat this pattern and differ only in the TRANSTYPE literal
        /// and any extra tables.
        /// </summary>
        protected void Clear_Allowance()
        {
            DbConnect dbCon = new DbConnect();
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters = new Dictionary<string, object>();
            parameters.Add("PERIOD", PERIOD);
            parameters.Add("CYCLE", CYCLE);
            parameters.Add("EMPCODE", EMPCODE);
            dbCon.dbConn = CONNECTIONS;
            dbCon.dbTrans = TRANSACTIONS;
            dbCon.DbSource = DbSource.PACKAGE;
            dbCon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE TRANSTYPE='ALLOW' AND PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE", true, parameters);
            dbCon = null;
        }

        /// <summary>
        /// Same delete pattern for TRANSTYPE OVERTIME rows.
        /// </summary>
        protected void Clear_OT()
        {
            DbConnect dbCon = new DbConnect();
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters = new Dictionary<string, object>();
            parameters.Add("PERIOD", PERIOD);
            parameters.Add("CYCLE", CYCLE);
            parameters.Add("EMPCODE", EMPCODE);
            dbCon.dbConn = CONNECTIONS;
            dbCon.dbTrans = TRANSACTIONS;
            dbCon.DbSource = DbSource.PACKAGE;
            dbCon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE TRANSTYPE='OVERTIME' AND PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE", true, parameters);
            dbCon = null;
        }

        /// <summary>
        /// Same delete pattern for TRANSTYPE SHIFT rows.
        /// </summary>
        protected void Clear_SHF()
        {
            DbConnect dbCon = new DbConnect();
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters = new Dictionary<string, object>();
            parameters.Add("PERIOD", PERIOD);
            parameters.Add("CYCLE", CYCLE);
            parameters.Add("EMPCODE", EMPCODE);
            dbCon.dbConn = CONNECTIONS;
            dbCon.dbTrans = TRANSACTIONS;
            dbCon.DbSource = DbSource.PACKAGE;
            dbCon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE TRANSTYPE='SHIFT' AND PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE", true, parameters);
            dbCon = null;
        }

        /// <summary>
        /// Same delete pattern for TRANSTYPE RESTDAY rows.
        /// </summary>
        protected void Clear_RD()
        {
            DbConnect dbCon = new DbConnect();
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters = new Dictionary<string, object>();
            parameters.Add("PERIOD", PERIOD);
            parameters.Add("CYCLE", CYCLE);
            parameters.Add("EMPCODE", EMPCODE);
            dbCon.dbConn = CONNECTIONS;
            dbCon.dbTrans = TRANSACTIONS;
            dbCon.DbSource = DbSource.PACKAGE;
            dbCon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE TRANSTYPE='RESTDAY' AND PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE", true, parameters);
            dbCon = null;
        }

        /// <summary>
        /// Same delete pattern for TRANSTYPE NPL_DAY rows.
        /// </summary>
        protected void Clear_NPLDAY()
        {
            DbConnect dbCon = new DbConnect();
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters = new Dictionary<string, object>();
            parameters.Add("PERIOD", PERIOD);
            parameters.Add("CYCLE", CYCLE);
            parameters.Add("EMPCODE", EMPCODE);
            dbCon.dbConn = CONNECTIONS;
            dbCon.dbTrans = TRANSACTIONS;
            dbCon.DbSource = DbSource.PACKAGE;
            dbCon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE TRANSTYPE='NPL_DAY' AND PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE", true, parameters);
            dbCon = null;
        }

        /// <summary>
        /// Same delete pattern for TRANSTYPE NPL_HOUR rows.
        /// </summary>
        protected void Clear_NPLHOUR()
        {
            DbConnect dbCon = new DbConnect();
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters = new Dictionary<string, object>();
            parameters.Add("PERIOD", PERIOD);
            parameters.Add("CYCLE", CYCLE);
            parameters.Add("EMPCODE", EMPCODE);
            dbCon.dbConn = CONNECTIONS;
            dbCon.dbTrans = TRANSACTIONS;
            dbCon.DbSource = DbSource.PACKAGE;
            dbCon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE TRANSTYPE='NPL_HOUR' AND PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE", true, parameters);
            dbCon = null;
        }

        /// <summary>
        /// Same delete pattern for TRANSTYPE ABSENT rows.
        /// </summary>
        protected void Clear_Absent()
        {
            DbConnect dbCon = new DbConnect();
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters = new Dictionary<string, object>();
            parameters.Add("PERIOD", PERIOD);
            parameters.Add("CYCLE", CYCLE);
            parameters.Add("EMPCODE", EMPCODE);
            dbCon.dbConn = CONNECTIONS;
            dbCon.dbTrans = TRANSACTIONS;
            dbCon.DbSource = DbSource.PACKAGE;
            dbCon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE TRANSTYPE='ABSENT' AND PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE", true, parameters);
            dbCon = null;
        }

        /// <summary>
        /// Removes the WAGES rows and every BANKTRX row for the employee, period and cycle.
        /// </summary>
        protected void Clear_Wages()
        {
            DbConnect dbCon = new DbConnect();
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters = new Dictionary<string, object>();
            parameters.Add("PERIOD", PERIOD);
            parameters.Add("CYCLE", CYCLE);
            parameters.Add("EMPCODE", EMPCODE);
            dbCon.dbConn = CONNECTIONS;
            dbCon.dbTrans = TRANSACTIONS;
            dbCon.DbSource = DbSource.PACKAGE;
            dbCon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE TRANSTYPE='WAGES' AND PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE", true, parameters);
            // BANKTRX keys the employee by EMP_NO, bound here to the same "EMPCODE" parameter.
            dbCon.ExecuteNonQuery("DELETE FROM BANKTRX WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMP_NO=" + dbCon.GetParamSyntax() + "EMPCODE", true, parameters);
            dbCon = null;
        }

        /// <summary>
        /// Runs three deletes in the shared transaction: the YTDEMPL rows, the LEAVE rows of
        /// tablename, and the BANKTRX rows for the employee, period and cycle.
        /// </summary>
        protected void Clear_YTDEMPL()
        {
            DbConnect dbCon = new DbConnect();
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            parameters = new Dictionary<string, object>();
            parameters.Add("PERIOD", PERIOD);
            parameters.Add("CYCLE", CYCLE);
            parameters.Add("EMPCODE", EMPCODE);
            dbCon.dbConn = CONNECTIONS;
            dbCon.dbTrans = TRANSACTIONS;
            dbCon.DbSource = DbSource.PACKAGE;
            dbCon.ExecuteNonQuery("DELETE FROM YTDEMPL WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE", true, parameters);
            dbCon.ExecuteNonQuery("DELETE FROM " + tablename + " WHERE TRANSTYPE='LEAVE' AND PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMPCODE=" + dbCon.GetParamSyntax() + "EMPCODE", true, parameters);
            dbCon.ExecuteNonQuery("DELETE FROM BANKTRX WHERE PERIOD=" + dbCon.GetParamSyntax() + "PERIOD AND CYCLE=" + dbCon.GetParamSyntax() + "CYCLE AND EMP_NO=" + dbCon.GetParamSyntax() + "EMPCODE", true, parameters);
            dbCon = null;
        }

        /// <summary>
        /// Maps a parameter name and the instance PERIOD, compared as a yyyymm-style integer, to a
        /// fixed threshold. Unknown names return 0 after logging.
        /// </summary>
        protected double GetCPFParameter(string cParam)
        {
            double nReturn = 0;

            try
            {
                // Fails early with a wrapped message when PERIOD is not an integer, so the later
                // Convert.ToInt32 calls cannot fail.
                int iTestValue = Convert.ToInt32(PERIOD);
            }
            catch (Exception ex)
            {
                throw new Exception("PERIOD variable data error. Payrollmain.cs(ln:9858). " + ex.Message);
            }

            // Any PERIOD whose value is 200312 or less takes the first branch, so Substring(0, 4)
            // only runs on values of at least six digits. A value such as 200313 passes that first
            // test but matches no branch and returns 0.
            if (cParam == "OWLIMITGOV")
            {
                // The branches are tested in order: up to 200312, then 2004, then 2005, then 2006
                // to 201512, then 201601 onward. For example, PERIOD 200507 gives OWLIMITGOV 5500.
                if (Convert.ToInt32(PERIOD) <= Convert.ToInt32("200312"))
                {
                    nReturn = 7000;
                }
                else if (PERIOD.Substring(0, 4) == "2004")
                {
                    nReturn = 6000;
                }
                else if (PERIOD.Substring(0, 4) == "2005")
                {
                    nReturn = 5500;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) >= Convert.ToInt32("2006") && Convert.ToInt32(PERIOD) < Convert.ToInt32("201601"))
                {
                    nReturn = 5000;
                }
                else if (Convert.ToInt32(PERIOD) >= Convert.ToInt32("201601"))
                {
                    nReturn = 6000;
                }
            }
            else if (cParam == "OWLIMIT")
            {
                // For example, PERIOD 200412 gives 5500 and any PERIOD from 2006 to 201512 gives
                // 4500.
                if (Convert.ToInt32(PERIOD) <= Convert.ToInt32("200312"))
                {
                    nReturn = 6000;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) == Convert.ToInt32("2004"))
                {
                    nReturn = 5500;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) == Convert.ToInt32("2005"))
                {
                    nReturn = 5000;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) >= Convert.ToInt32("2006") && Convert.ToInt32(PERIOD) < Convert.ToInt32("201601"))
                {
                    nReturn = 4500;
                }
                else if (Convert.ToInt32(PERIOD) >= Convert.ToInt32("201601"))
                {
                    nReturn = 6000;
                }
            }
            else if (cParam == "OWAW")
            {
                // OWAW has no split at 201601, so every period from 2006 onward returns 76500.
                if (Convert.ToInt32(PERIOD) <= Convert.ToInt32("200312"))
                {
                    nReturn = 100000;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) == Convert.ToInt32("2004"))
                {
                    nReturn = 93500;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) == Convert.ToInt32("2005"))
                {
                    nReturn = 85000;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) >= Convert.ToInt32("2006"))
                {
                    nReturn = 76500;
                }
            }
            else if (cParam == "OW")
            {
                // As with OWAW, every period from 2006 onward returns 54000; for example, 200507
                // returns 60000.
                if (Convert.ToInt32(PERIOD) <= Convert.ToInt32("200312"))
                {
                    nReturn = 72000;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) == Convert.ToInt32("2004"))
                {
                    nReturn = 66000;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) == Convert.ToInt32("2005"))
                {
                    nReturn = 60000;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) >= Convert.ToInt32("2006"))
                {
                    nReturn = 54000;
                }
            }
            else if (cParam == "PERCENT")
            {
                // Three bands only: up to 200312 returns 40, 2004 returns 33, and 2005 or later
                // returns 30.
                if (Convert.ToInt32(PERIOD) <= Convert.ToInt32("200312"))
                {
                    nReturn = 40;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) == Convert.ToInt32("2004"))
                {
                    nReturn = 33;
                }
                else if (Convert.ToInt32(PERIOD.Substring(0, 4)) >= Convert.ToInt32("2005"))
                {
                    nReturn = 30;
                }
            }
            else
            {
                // An unrecognised name is logged rather than thrown, so the caller gets 0 and
                // carries on.
                MESSAGELOG lo = new MESSAGELOG(CONNECTIONS, TRANSACTIONS);
                lo.LogThis("INVALID CPF PARAMETER: " + cParam + " @ GETCPFPARAMETER() - PAYROLLMAIN.CS");
                lo = null;
            }

            return nReturn;
        }
    }
}
