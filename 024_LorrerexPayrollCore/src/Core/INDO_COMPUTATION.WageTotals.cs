/*
 * Accumulates one employee's payroll amounts for a period and cycle from transaction header rows
 * and allowance-detail rows, then writes results back. CalPayTrxAllwDedu classifies each
 * allowance-detail row into allowance, deduction, bonus, CPF-deduction and @$ totals held in
 * instance fields. CalPayTrxGrossWage and CalPayTrxNETTwage add header amounts (BASIC, TOTAL_NPL,
 * SHIFTAMT, OTAMT, RESTAMT) to those fields, so they read stale values unless CalPayTrxAllwDedu
 * runs first, as ReCalculateNetWage arranges. CalPayTrxTotalDeduction sums NPL and absent rows
 * into NPL totals that CalPayTrxTotalAllowance folds into the CPF and MSO wage bases.
 * YTDEMPLOYEEUpdate persists the computed fields into the year-to-date record, and GetFixAllowEmp
 * resolves a fixed allowance amount for the current month.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.PayrollCore.Lib;

namespace Lorrerex.PayrollCore.Core
{
    public partial class INDO_COMPUTATION
    {
        /// <summary>
        /// Rebuilds the net wage from scratch: CalPayTrxAllwDedu must run first because
        /// CalPayTrxNETTwage adds the NTOTALDEDUCT and NTOTALALLOW it leaves in the fields. The
        /// result is kept in NETWAGE and written as the NETT_WAGE wage line.
        /// </summary>
        public void ReCalculateNetWage()
        {
            // SM is the script engine queried below for an optional NETT_WAGE override.
            SM = new PayrollScript.Core.SCRIPT_MAIN(CONNECTIONS, TRANSACTIONS);
            PayrollCore.DataAccess._P_HTRX OHTRX = new PayrollCore.DataAccess._P_HTRX(CONNECTIONS, TRANSACTIONS);

            CalPayTrxAllwDedu();
            NETWAGE = CalPayTrxNETTwage();

            // When scripts run, a nonzero NETT_WAGE formula result replaces the computed value; a
            // zero result counts as no override, so a script cannot force the net wage to exactly
            // 0. The formula is evaluated twice, once for the test and once for the value.
            if (_SCRIPT_RUN)
                if (SM.GetValueFromFormulaCode("NETT_WAGE", EMPCODE, PERIOD, CYCLE) != 0.0)
                    NETWAGE = SM.GetValueFromFormulaCode("NETT_WAGE", EMPCODE, PERIOD, CYCLE);

            // Writes NETWAGE under the NETT_WAGE code together with the employee's department,
            // cost centre, category and company, passing TRIAL_RUN and BATCH_GROUP along.
            Com.UpdateWages(PERIOD, CYCLE, EMPCODE, "NETT_WAGE", -1, NETWAGE, 0, DEPARTMENT, COSTCENTER, CATEGORY, COMPANYCODE, _EMPLOYER_CPF_REF, "", "", "", 0, -1, -1, 0, -1, "", "", -1, -1, -1, -1, -1, -1, -1, -1, -1, TRIAL_RUN, BATCH_GROUP);

        }

        /// <summary>
        /// Writes this employee's period and cycle figures into the year-to-date record, loading
        /// the existing row for EMPCODE, PERIOD and CYCLE or adding a new one, so a second call for
        /// the same key overwrites rather than duplicates. The two parameters become the employee
        /// and employer CPF amounts; the other values come from instance fields filled by earlier
        /// computation steps, and many columns are reset to 0 on every save.
        /// </summary>
        private void YTDEMPLOYEEUpdate(double EMPLOYEECPFPAY, double EMPLOYERCPFPAY)
        {
            PayrollCore.DataAccess._YTDEMPL YTDEMPL = new PayrollCore.DataAccess._YTDEMPL(CONNECTIONS, TRANSACTIONS);

            if (!YTDEMPL.LoadByKey(EMPCODE, PERIOD, CYCLE))
                YTDEMPL.AddNew();
            else
                YTDEMPL.ID = YTDEMPL.ID;

            // Key fields are set in both cases so that a newly added row carries its key.
            YTDEMPL.EMP_CODE = EMPCODE;
            YTDEMPL.PERIOD = PERIOD;
            YTDEMPL.CYCLE = CYCLE;

            YTDEMPL.EMPLOYEECPF = EMPLOYEECPFPAY;
            YTDEMPL.EMPLOYERCPF = EMPLOYERCPFPAY;

            // With no CPF wage at all, the CPF OW and AW wage columns are zeroed instead of
            // copied.
            if (NCPFWAGE == 0)
            {
                YTDEMPL.CPFOWWAGE = 0;
                YTDEMPL.CPFAWWAGE = 0;
                YTDEMPL.ORI_AWWAGE = 0;
                YTDEMPL.ORI_OWWAGE = 0;
            }
            else
            {
                // Ordinary wage is scaled by the proration factor and formatted to two decimals;
                // e.g. NCPFORDWAGE 3000 with factor 0.5 stores 1500.00, while ORI_OWWAGE keeps the
                // unscaled 3000.
                YTDEMPL.CPFOWWAGE = lib.FormatFloat(NCPFORDWAGE * NPRORATE_CPFOW_FACTOR, "0.00");
                YTDEMPL.CPFAWWAGE = lib.FormatFloat(NCPFAWWAGE, "0.00");
                YTDEMPL.ORI_OWWAGE = NCPFORDWAGE;
                YTDEMPL.ORI_AWWAGE = NCPFAWWAGE;
            }

            YTDEMPL.NSPOT = INCO;
            YTDEMPL.NSPSHIFT = NACTAW;

            if (NCPFWAGE == 0)
                YTDEMPL.ACTUAL_AW_PAID = 0;
            else
                YTDEMPL.ACTUAL_AW_PAID = lib.FormatFloat(0, "0.00");

            YTDEMPL.ADJCPFWAGE = lib.FormatFloat(0, "0.00");
            // NCURRENTPAIDAW is a running total across calls and grows by this record's
            // ACTUAL_AW_PAID each time.
            NCURRENTPAIDAW = YTDEMPL.ACTUAL_AW_PAID + NCURRENTPAIDAW;

            YTDEMPL.MSOWAGE = lib.FormatFloat(0, "0.00");
            YTDEMPL.UNIONWAGE = lib.FormatFloat(0, "0.00");
            YTDEMPL.MSO = lib.FormatFloat(_TOTAL_FWL, "0.00");
            YTDEMPL.MSOADD = lib.FormatFloat(0, "0.00");
            YTDEMPL.MSOADDWAGE = lib.FormatFloat(0, "0.00");
            YTDEMPL.AWCPFEMPEE = lib.FormatFloat(NAWCPFEMPEE, "0.00");
            YTDEMPL.OWCPFEMPEE = lib.FormatFloat(0, "0.00");
            YTDEMPL.AWCPFEMPER = lib.FormatFloat(NAWCPFEMPER, "0.00");
            YTDEMPL.OWCPFEMPER = lib.FormatFloat(0, "0.00");
            YTDEMPL.ORI_AWWAGE = TAXWAGES;
            YTDEMPL.ORI_OWWAGE = JSTWAGES;
            YTDEMPL.GROSSWAGE = lib.FormatFloat(YTD_GROSS, "0.00");
            YTDEMPL.OTWAGE = lib.FormatFloat(NOTWAGE, "0.00");
            YTDEMPL.MSO_ADD_ON = lib.FormatFloat(0, "0.00");
            YTDEMPL.NPLDAY = NNPLDAY;
            YTDEMPL.ABSENTDAY = NABSENTDAY;
            YTDEMPL.WORKDAY = NWORKDAY;
            YTDEMPL.NPLWAGE = YTDEMPL.NPLWAGE;
            YTDEMPL.GRP_C_SHIFT = 0;
            YTDEMPL.NSPALLW = JKK;
            YTDEMPL.NSPDAILY = JKM;
            YTDEMPL.NSPRATE = 0;
            YTDEMPL.BONUSP = 0;
            YTDEMPL.BONUSPEE = 0;
            YTDEMPL.BONUSPER = 0;
            YTDEMPL.CPFMAXBAL = 0;
            YTDEMPL.GRP_BASIC = Math.Round(lib.FltRound(0, 2), 2, MidpointRounding.AwayFromZero); ;
            YTDEMPL.GRP_ALLOWANCE = Math.Round(lib.FltRound(0, 2), 2, MidpointRounding.AwayFromZero);
            YTDEMPL.GRP_AVG_SHIFT = Math.Round(lib.FltRound(0, 2), 2, MidpointRounding.AwayFromZero);


            // GRP_1_SHIFT to GRP_6_SHIFT take the first six entries of ar, so ar must hold at
            // least six elements or an IndexOutOfRangeException is thrown before Save.
            if (SHF_AVG_MTH == 0)
                YTDEMPL.GRP_1_SHIFT = ar[0];
            else
                YTDEMPL.GRP_1_SHIFT = ar[0];
            YTDEMPL.GRP_2_SHIFT = ar[1];
            YTDEMPL.GRP_3_SHIFT = ar[2];
            YTDEMPL.GRP_4_SHIFT = ar[3];
            YTDEMPL.GRP_5_SHIFT = ar[4];
            YTDEMPL.GRP_6_SHIFT = ar[5];
            YTDEMPL.GRP_TOTAL = 0;
            YTDEMPL.GRP_D_RATE = 0;
            YTDEMPL.GRP_H_RATE = 0;
            YTDEMPL.GRP_H_RATE = 0;
            // Save persists the loaded or newly added row; the local reference is then released.
            YTDEMPL.Save();
            YTDEMPL = null;
        }

        /// <summary>
        /// Sums the NPL day, NPL hour and absent deductions of the period,
        /// together with the NPL/absent days and the FWL counter (sum of frequencies).
        /// </summary>
        protected void CalPayTrxTotalDeduction()
        {
            // Totals are reset before the query so a repeated call starts from zero instead of
            // adding onto earlier values.
            NNPLFWL = 0;
            NTOTAL_NPL = 0;
            NTOTAL_NPLDAY = 0;
            NTOTAL_NPLHOUR = 0;
            NTOTAL_ABSENT = 0;
            NNPLDAY = 0;
            NABSENTDAY = 0;
            double ABSENT_FWL = 0.0;

            DbUtil.DbConnect DbConnect = new DbUtil.DbConnect();

            Dictionary<string, object> dtwhr = new Dictionary<string, object>();
            // Named parameters for the query; their keys must match the names appended after
            // GetParamSyntax() in the SQL text.
            dtwhr.Add("PERIOD", PERIOD); dtwhr.Add("CYCLE", CYCLE); dtwhr.Add("EMPCODE", EMPCODE); dtwhr.Add("TRIAL_RUN", TRIAL_RAN);

            DbConnect.dbConn = CONNECTIONS;
            DbConnect.dbTrans = TRANSACTIONS;
            DbConnect.DbSource = (int)DbUtil.DbConnect.EnumDbSource.MSSQL;

            DataTable DT_P_DTRXDD = new DataTable();
            DataRow[] DR_P_DTRXDD = default(DataRow[]);
           

            // Final runs read rows whose TRIAL_RUN is anything other than 'T', including NULL;
            // trial runs read only 'T' rows, so this query never mixes trial and final
            // transactions.
            if (TRIAL_RAN != 'T')
            {
                DbConnect.FillTable("SELECT " + DoEncryptDecrypt("AMT_EE", true) + ",FREQUENCY,PAYCODE,TRANSTYPE FROM " + tablename + " WHERE TRANSTYPE IN('NPL_DAY','NPL_HOUR','ABSENT') " +
                                                       "AND PERIOD=" + DbConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DbConnect.GetParamSyntax() + "CYCLE AND EMPCODE=" + DbConnect.GetParamSyntax() + "EMPCODE AND AMT_EE IS NOT NULL " +
                                                       "AND (TRIAL_RUN<>'T' OR TRIAL_RUN IS NULL);", true, ref DT_P_DTRXDD, dtwhr);
            }
            else
            {
                DbConnect.FillTable("SELECT " + DoEncryptDecrypt("AMT_EE", true) + ",FREQUENCY,PAYCODE,TRANSTYPE FROM " + tablename + " WHERE TRANSTYPE IN('NPL_DAY','NPL_HOUR','ABSENT') " +
                                                        "AND PERIOD=" + DbConnect.GetParamSyntax() + "PERIOD AND CYCLE=" + DbConnect.GetParamSyntax() + "CYCLE AND EMPCODE=" + DbConnect.GetParamSyntax() + "EMPCODE AND AMT_EE IS NOT NULL " +
                                                        "AND TRIAL_RUN='T';", true, ref DT_P_DTRXDD, dtwhr);
            }

            if (DT_P_DTRXDD != null && DT_P_DTRXDD.Rows.Count > 0)
            {
                // Day NPL, hour NPL and absent amounts are summed separately from AMT_EE. NPL days
                // and absent days count only FREQUENCY of the 'NPL Day-C' and 'Absent-C' paycodes,
                // while the FWL counter takes FREQUENCY from all NPL_DAY rows plus all ABSENT
                // rows.
                DR_P_DTRXDD = DT_P_DTRXDD.Select("TRANSTYPE='NPL_DAY'");
                if (DR_P_DTRXDD != null && DR_P_DTRXDD.Length > 0)
                {
                    _NTOTAL_NPLDAY = DR_P_DTRXDD.Sum(x => Convert.ToDouble(x["AMT_EE"]));
                }

                DR_P_DTRXDD = DT_P_DTRXDD.Select("TRANSTYPE='NPL_DAY'");
                if (DR_P_DTRXDD != null && DR_P_DTRXDD.Length > 0)
                {
                    // e.g. NPL_DAY rows with FREQUENCY 2 and null, plus an ABSENT row with
                    // FREQUENCY 1, give an FWL count of 3 after the addition below.
                    _NNPLFWL = DR_P_DTRXDD.Sum(x => x.IsNull("FREQUENCY") ? 0 : Convert.ToDouble(x["FREQUENCY"]));
                }

                DR_P_DTRXDD = DT_P_DTRXDD.Select("TRANSTYPE='NPL_DAY' AND PAYCODE='NPL Day-C'");
                if (DR_P_DTRXDD != null && DR_P_DTRXDD.Length > 0)
                {
                    _NNPLDAY = DR_P_DTRXDD.Sum(x => x.IsNull("FREQUENCY") ? 0 : Convert.ToDouble(x["FREQUENCY"]));
                }

                DR_P_DTRXDD = DT_P_DTRXDD.Select("TRANSTYPE='NPL_HOUR'");
                if (DR_P_DTRXDD != null && DR_P_DTRXDD.Length > 0)
                {
                    _NTOTAL_NPLHOUR = DR_P_DTRXDD.Sum(x => Convert.ToDouble(x["AMT_EE"]));
                }

                DR_P_DTRXDD = DT_P_DTRXDD.Select("TRANSTYPE='ABSENT'");
                if (DR_P_DTRXDD != null && DR_P_DTRXDD.Length > 0)
                {
                    _NTOTAL_ABSENT = DR_P_DTRXDD.Sum(x => Convert.ToDouble(x["AMT_EE"]));
                }

                DR_P_DTRXDD = DT_P_DTRXDD.Select("TRANSTYPE='ABSENT'");
                if (DR_P_DTRXDD != null && DR_P_DTRXDD.Length > 0)
                {
                     ABSENT_FWL = DR_P_DTRXDD.Sum(x => x.IsNull("FREQUENCY") ? 0 : Convert.ToDouble(x["FREQUENCY"]));
                }

                DR_P_DTRXDD = DT_P_DTRXDD.Select("TRANSTYPE='ABSENT' AND PAYCODE='Absent-C'");
                if (DR_P_DTRXDD != null && DR_P_DTRXDD.Length > 0)
                {
                    _NABSENTDAY = DR_P_DTRXDD.Sum(x => x.IsNull("FREQUENCY") ? 0 : Convert.ToDouble(x["FREQUENCY"]));
                }
            }

            // Done outside the row check, so it also runs when nothing was found; ABSENT_FWL is 0
            // then.
            _NNPLFWL += ABSENT_FWL;

            DbConnect = null;
            DR_P_DTRXDD = null;
            DT_P_DTRXDD.Dispose();

            // Combined NPL total, rounded on its magnitude so a negative total keeps its sign and
            // rounds the same way as a positive one.
            NTOTAL_NPL = NTOTAL_NPLDAY + NTOTAL_NPLHOUR + NTOTAL_ABSENT;
            NTOTAL_NPL = NTOTAL_NPL < 0 ? (lib.FltRound(System.Math.Abs(NTOTAL_NPL), 2) * -1) : (lib.FltRound(NTOTAL_NPL, 2));

        }

        /// <summary>
        /// Folds the combined NPL total into the CPF ordinary, CPF and MSO wage bases. It must
        /// follow CalPayTrxTotalDeduction, and each extra call adds NTOTAL_NPL again.
        /// </summary>
        protected void CalPayTrxTotalAllowance()
        {
            NCPFORDWAGE += NTOTAL_NPL;
            NCPFWAGE += NTOTAL_NPL;
            NMSOWAGE += NTOTAL_NPL;
        }

        /// <summary>
        /// Sums AMT_EE over every GROSS_WAGE header row that LoadByKey2 returns for the period,
        /// employee and trial flag; CYCLE is not part of that key. Returns 0 when nothing loads.
        /// </summary>
        protected double CalTotalPayTrxGrossWage()
        {
            PayrollCore.DataAccess._P_HTRX OHTRX = new PayrollCore.DataAccess._P_HTRX(CONNECTIONS, TRANSACTIONS);
            double _NGROSSWAGE = 0.0;
            if (OHTRX.LoadByKey2(PERIOD, EMPCODE, "GROSS_WAGE", TRIAL_RAN))
            {
                // Rewind puts the cursor on the first row before stepping RowCount times with
                // MoveNext.
                OHTRX.Rewind();
                for (int i = 0; i < OHTRX.RowCount; i++)
                {
                    _NGROSSWAGE = _NGROSSWAGE + OHTRX.AMT_EE;
                    OHTRX.MoveNext();
                }
            }
            return _NGROSSWAGE;
        }

        /// <summary>
        /// Gross wage built from header codes plus fields set by CalPayTrxAllwDedu, stored in
        /// NGROSSWAGE and returned. Each LoadByKey reads one header code and only the current row's
        /// amount is added; ClearDataSet between loads drops the previous code's rows, and a code
        /// with no row adds nothing.
        /// </summary>
        protected double CalPayTrxGrossWage()
        {
            PayrollCore.DataAccess._P_HTRX OHTRX = new PayrollCore.DataAccess._P_HTRX(CONNECTIONS, TRANSACTIONS);
            PayrollCore.DataAccess._P_DTRXAW OPPTRXAW = new PayrollCore.DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);

            // With CODE2 empty the base is bonus plus NTOTALCPFDEDUCT (zero or negative), and
            // TOTAL_ALLOWANCE and the @$ total are added; e.g. bonus 500, CPF deduct -50, BASIC
            // 3000, TOTAL_ALLOWANCE 200 and no @$ rows give 3650. An @$ row puts its amount into
            // NTOTALATDOLLAR and its negative into NTOTALCPFDEDUCT, so the two cancel here.
            if (CODE2 == "")
            {

                NGROSSWAGE = NBONUSAMT + NTOTALCPFDEDUCT;

                if (OHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                    NGROSSWAGE += OHTRX.AMT_EE;

                OHTRX.ClearDataSet();
                if (OHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "TOTAL_NPL", TRIAL_RAN))
                {
                    NGROSSWAGE += OHTRX.AMT_EE;
                }

                OHTRX.ClearDataSet();
                if (OHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "SHIFTAMT", TRIAL_RAN))
                {
                    NGROSSWAGE += OHTRX.AMT_EE;
                }

                OHTRX.ClearDataSet();
                if (OHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "OTAMT", TRIAL_RAN))
                {
                    NGROSSWAGE += OHTRX.AMT_EE;
                }

                OHTRX.ClearDataSet();
                if (OHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "RESTAMT", TRIAL_RAN))
                {
                    NGROSSWAGE += OHTRX.AMT_EE;
                }

                OHTRX.ClearDataSet();
                if (OHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "TOTAL_ALLOWANCE", TRIAL_RAN))
                {
                    // Only this code switches to FAMOUNT_EE in multi-currency mode; the other
                    // codes in this method use AMT_EE.
                    if (IS_MULTI_CURRENCY.Trim() == "MULTI")
                    {
                        NGROSSWAGE += OHTRX.FAMOUNT_EE;
                    }
                    else
                    {
                        NGROSSWAGE += OHTRX.AMT_EE;
                    }
                }

                NGROSSWAGE += NTOTALATDOLLAR;
            }
            else
            {
                // Otherwise the base is NALLOWWAGE, and neither TOTAL_ALLOWANCE nor the @$ total
                // is added.
                NGROSSWAGE = NALLOWWAGE;

                if (OHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN))
                {
                    NGROSSWAGE += OHTRX.AMT_EE;
                }

                OHTRX.ClearDataSet();
                if (OHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "TOTAL_NPL", TRIAL_RAN))
                {
                    NGROSSWAGE += OHTRX.AMT_EE;
                }

                OHTRX.ClearDataSet();
                if (OHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "SHIFTAMT", TRIAL_RAN))
                {
                    NGROSSWAGE += OHTRX.AMT_EE;
                }

                OHTRX.ClearDataSet();
                if (OHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "OTAMT", TRIAL_RAN))
                {
                    NGROSSWAGE += OHTRX.AMT_EE;
                }

                OHTRX.ClearDataSet();
                if (OHTRX.LoadByKey(PERIOD, CYCLE, EMPCODE, "RESTAMT", TRIAL_RAN))
                {
                    NGROSSWAGE += OHTRX.AMT_EE;
                }
            }

            return NGROSSWAGE;
        }

        /// <summary>
        /// Net wage is the five header earnings codes plus NTOTALDEDUCT (zero or negative by
        /// construction), NTOTALALLOW and the three employee fund amounts, each added as stored.
        /// Every code uses FAMOUNT_EE in multi-currency mode. A breakdown line is also appended to
        /// Sb.
        /// </summary>
        protected double CalPayTrxNETTwage()
        {
            double _NGROSSWAGE = 0.0;
            double _NBASICWAGE = 0.0;
            var OPTRXHD = new PayrollCore.DataAccess._P_HTRX(CONNECTIONS, TRANSACTIONS);

            // BASIC counts only when CYCLE is neither S nor B; LoadByKey still runs first because
            // && evaluates left to right, and its rows are cleared below either way.
            if (OPTRXHD.LoadByKey(PERIOD, CYCLE, EMPCODE, "BASIC", TRIAL_RAN) && CYCLE != "S" && CYCLE != "B")
            {
                if (IS_MULTI_CURRENCY == "MULTI")
                {
                    _NGROSSWAGE += OPTRXHD.FAMOUNT_EE;
                }
                else
                {
                    _NGROSSWAGE += OPTRXHD.AMT_EE;
                }
            }

            OPTRXHD.ClearDataSet();
            if (OPTRXHD.LoadByKey(PERIOD, CYCLE, EMPCODE, "TOTAL_NPL", TRIAL_RAN))
            {
                if (IS_MULTI_CURRENCY == "MULTI")
                {
                    _NGROSSWAGE += OPTRXHD.FAMOUNT_EE;
                }
                else
                {
                    _NGROSSWAGE += OPTRXHD.AMT_EE;
                }
            }

            OPTRXHD.ClearDataSet();
            if (OPTRXHD.LoadByKey(PERIOD, CYCLE, EMPCODE, "SHIFTAMT", TRIAL_RAN))
            {
                if (IS_MULTI_CURRENCY == "MULTI")
                {
                    _NGROSSWAGE += OPTRXHD.FAMOUNT_EE;
                }
                else
                {
                    _NGROSSWAGE += OPTRXHD.AMT_EE;
                }
            }

            OPTRXHD.ClearDataSet();
            if (OPTRXHD.LoadByKey(PERIOD, CYCLE, EMPCODE, "OTAMT", TRIAL_RAN))
            {
                if (IS_MULTI_CURRENCY == "MULTI")
                {
                    _NGROSSWAGE = _NGROSSWAGE + (OPTRXHD.FAMOUNT_EE);
                }
                else
                {
                    _NGROSSWAGE = _NGROSSWAGE + (OPTRXHD.AMT_EE);
                }
            }

            OPTRXHD.ClearDataSet();
            if (OPTRXHD.LoadByKey(PERIOD, CYCLE, EMPCODE, "RESTAMT", TRIAL_RAN))
            {
                if (IS_MULTI_CURRENCY == "MULTI")
                {
                    _NGROSSWAGE += OPTRXHD.FAMOUNT_EE;
                }
                else
                {
                    _NGROSSWAGE += OPTRXHD.AMT_EE;
                }
            }

            // Snapshot of earnings before deductions and allowances, used only in the breakdown
            // line.
            _NBASICWAGE = _NGROSSWAGE;

            _NGROSSWAGE = _NGROSSWAGE + (NTOTALDEDUCT);
            _NGROSSWAGE = _NGROSSWAGE + (NTOTALALLOW);

            // Fixed fund amounts replace the computed JHT, JKN and pension amounts only when
            // _IS_CHG_FUND trims to "T" and _SET_FUNDS is true. The breakdown prints each with
            // Math.Abs after a minus sign, so they lower net wage when stored negative; e.g.
            // earnings 5000, deduct -200, allowance 300, JHT -100, JKN -50, pension -50 gives
            // 4900.
            if (string.IsNullOrEmpty(_IS_CHG_FUND.Trim()) == false && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS == true)
            {
                _NGROSSWAGE = _NGROSSWAGE + (FIXED_JKNEE);
                _NGROSSWAGE = _NGROSSWAGE + (FIXED_CPF_EE);
                _NGROSSWAGE = _NGROSSWAGE + (FIXED_JPEE);
            }
            else
            {
                _NGROSSWAGE = _NGROSSWAGE + (JKN_EE);
                _NGROSSWAGE = _NGROSSWAGE + (CPFEMPEE);
                _NGROSSWAGE = _NGROSSWAGE + (INDO_JP_EE);
            }

            // Appends one breakdown line to Sb, picking fixed or computed fund amounts by the same
            // test as above.
            if (EXPATRIATE == "T" || EXPATRIATE == "N")
            {
                if (string.IsNullOrEmpty(_IS_CHG_FUND.Trim()) == false && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS == true)
                    Sb.Append("\r\nNet Wage [" + _NGROSSWAGE.ToString() + "] : Wages [ " + _NBASICWAGE.ToString() + " ] - Deduction [ " + Math.Abs(NTOTALDEDUCT).ToString() + " ]  + Allowance [ " + NTOTALALLOW.ToString() + " ] - JHT EE [" + Math.Abs(FIXED_CPF_EE).ToString() + "] - JKN EE [ " + Math.Abs(FIXED_JKNEE).ToString() + " ] - Jaminan Pension EE [ " + Math.Abs(FIXED_JPEE).ToString() + " ]");
                else
                    Sb.Append("\r\nNet Wage [" + _NGROSSWAGE.ToString() + "] : Wages [ " + _NBASICWAGE.ToString() + " ] - Deduction [ " + Math.Abs(NTOTALDEDUCT).ToString() + " ]  + Allowance [ " + NTOTALALLOW.ToString() + " ] - JHT EE [" + Math.Abs(CPFEMPEE).ToString() + "] - JKN EE [ " + Math.Abs(JKN_EE).ToString() + " ] - Jaminan Pension EE [ " + Math.Abs(INDO_JP_EE).ToString() + " ]");
            }
            else
            {
                if (string.IsNullOrEmpty(_IS_CHG_FUND.Trim()) == false && _IS_CHG_FUND.Trim() == "T" && _SET_FUNDS == true)
                    Sb.Append("\r\nNet Wage [" + _NGROSSWAGE.ToString() + "] : Wages [ " + _NBASICWAGE.ToString() + " ] - Deduction [ " + Math.Abs(NTOTALDEDUCT).ToString() + " ]  + Allowance [ " + NTOTALALLOW.ToString() + " ] - JHT EE [" + Math.Abs(FIXED_CPF_EE).ToString() + "] - JKN EE [ " + Math.Abs(FIXED_JKNEE).ToString() + " ] - Jaminan Pension EE [ " + Math.Abs(FIXED_JPEE).ToString() + " ]");
                else
                    Sb.Append("\r\nNet Wage [" + _NGROSSWAGE.ToString() + "] : Wages [ " + _NBASICWAGE.ToString() + " ] - Deduction [ " + Math.Abs(NTOTALDEDUCT).ToString() + " ]  + Allowance [ " + NTOTALALLOW.ToString() + " ] - JHT EE [" + Math.Abs(CPFEMPEE).ToString() + "] - JKN EE [ " + Math.Abs(JKN_EE).ToString() + " ] - Jaminan Pension EE [ " + Math.Abs(INDO_JP_EE).ToString() + " ]");
            }
            

            return _NGROSSWAGE;

        }

        /// <summary>
        /// Resets and rebuilds the allowance and deduction totals from the allowance-detail rows
        /// for this period, cycle, employee and trial flag. Each row is classified through the
        /// ALLOWANCE master for the year taken from the first four characters of PERIOD. The two
        /// branches differ only in reading FAMOUNT_EE in multi-currency mode and AMT_EE otherwise.
        /// </summary>
        protected void CalPayTrxAllwDedu()
        {
            NALLOWWAGE = 0;
            NDEDUCTWAGE = 0;
            NTOTALDEDUCT = 0;
            NTOTALCPFDEDUCT = 0;
            NTOTALALLOW = 0;
            NBONUSAMT = 0;
            _NTOTALATDOLLAR = 0;

            var OPTRXHD = new PayrollCore.DataAccess._P_DTRXAW(CONNECTIONS, TRANSACTIONS);

            if (OPTRXHD.RowCount > 0)
                OPTRXHD.ClearDataSet();

            if (IS_MULTI_CURRENCY.Trim() == "MULTI")
            {
                if (OPTRXHD.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                {
                    OPTRXHD.Rewind();
                    var ALLOWANCE = new BusinessLogic.ALLOWANCE(CONNECTIONS, TRANSACTIONS);
                    for (int i = 0; i < OPTRXHD.RowCount; i++)
                    {
                        ALLOWANCE.ClearDataSet();

                        // Paycodes starting "@$" are kept out of NALLOWWAGE and counted in
                        // NTOTALATDOLLAR below.
                        bool _IS_ATDOLLAR = string.IsNullOrEmpty(OPTRXHD.PAYCODE) == false && OPTRXHD.PAYCODE.Length >= 2 && OPTRXHD.PAYCODE.Substring(0, 2) == "@$";

                        if (ALLOWANCE.LoadByKey(OPTRXHD.PAYCODE, PERIOD.Substring(0, 4)))
                        {
                            // Items flagged IS_NPITEM "T" are skipped before any total is touched.
                            if (ALLOWANCE.IS_NPITEM == "T")
                            {
                                OPTRXHD.MoveNext();
                                continue;
                            }

                            // IS_GROSS "A" adds the signed amount to NALLOWWAGE (abs times -1
                            // equals the value itself for negatives), "D" adds it to NDEDUCTWAGE,
                            // and any other flag splits by sign: negatives to NDEDUCTWAGE,
                            // positives to NALLOWWAGE unless @$.
                            if (ALLOWANCE.IS_GROSS == "A" && !_IS_ATDOLLAR)
                            {
                                if (OPTRXHD.FAMOUNT_EE < 0)
                                    NALLOWWAGE += (Math.Abs(OPTRXHD.FAMOUNT_EE) * -1);
                                else NALLOWWAGE += (OPTRXHD.FAMOUNT_EE);
                            }
                            else if (ALLOWANCE.IS_GROSS == "D")
                            {
                                if (OPTRXHD.FAMOUNT_EE < 0)
                                    NDEDUCTWAGE += (Math.Abs(OPTRXHD.FAMOUNT_EE) * -1);
                                else NDEDUCTWAGE += (OPTRXHD.FAMOUNT_EE);
                            }
                            else
                            {
                                if (OPTRXHD.FAMOUNT_EE < 0)
                                    NDEDUCTWAGE += (Math.Abs(OPTRXHD.FAMOUNT_EE) * -1);
                                else
                                    NALLOWWAGE += (!_IS_ATDOLLAR ? (OPTRXHD.FAMOUNT_EE) : 0);
                            }
                        }
                        else
                        {
                            // A paycode missing from the master is skipped unless it is blank; a
                            // blank paycode falls through to the totals below, where the length
                            // checks keep Substring from throwing.
                            if (OPTRXHD.PAYCODE.Trim() != "")
                            {
                                OPTRXHD.MoveNext();
                                continue;
                            }
                        }

                        // e.g. "@$X" at +100 adds -100 to NTOTALCPFDEDUCT and 100 to
                        // NTOTALATDOLLAR, then 100 to NTOTALALLOW below. A negative row counts
                        // toward NTOTALCPFDEDUCT only when characters 2 to 4 are NPL or ABS or the
                        // code starts with "$"; e.g. "XNPL" at -40 adds -40.
                        if (OPTRXHD.FAMOUNT_EE > 0 && OPTRXHD.PAYCODE.Length >= 2 && OPTRXHD.PAYCODE.Substring(0, 2) == "@$")
                        {
                            NTOTALCPFDEDUCT += (Math.Abs(OPTRXHD.FAMOUNT_EE) * -1);
                            NTOTALATDOLLAR += (OPTRXHD.FAMOUNT_EE);
                        }
                        else
                            //this is to compute NTOTALCPFDEDUCT only for NPL, $ and ABS paycodes
                            if (OPTRXHD.FAMOUNT_EE < 0
                                && ((OPTRXHD.PAYCODE.Length >= 4 && OPTRXHD.PAYCODE.Substring(1, 3) == "NPL") || OPTRXHD.PAYCODE.StartsWith("$", StringComparison.Ordinal) || (OPTRXHD.PAYCODE.Length >= 4 && OPTRXHD.PAYCODE.Substring(1, 3) == "ABS"))
                            )
                            NTOTALCPFDEDUCT += (Math.Abs(OPTRXHD.FAMOUNT_EE) * -1);

                        //this is to compute NTOTALDEDUCT
                        if (OPTRXHD.FAMOUNT_EE < 0)
                            NTOTALDEDUCT += (Math.Abs(OPTRXHD.FAMOUNT_EE) * -1);

                        // Every positive amount counts as an allowance. Those with paycodes
                        // starting "BONU", or "B0" when _TORMENEX_ENABLED is set, are also added to
                        // NBONUSAMT.
                        if (OPTRXHD.FAMOUNT_EE > 0)
                        {
                            if (OPTRXHD.PAYCODE.StartsWith("BONU", StringComparison.Ordinal) || (_TORMENEX_ENABLED && OPTRXHD.PAYCODE.StartsWith("B0", StringComparison.Ordinal))) NBONUSAMT += OPTRXHD.FAMOUNT_EE;
                            NTOTALALLOW += OPTRXHD.FAMOUNT_EE;
                        }
                        
                        // Every path that continues calls MoveNext first, so the cursor stays in
                        // step with the loop index.
                        OPTRXHD.MoveNext();
                    }
                }
            }
            else
            {
                // Same classification as the multi-currency branch, on AMT_EE.
                if (OPTRXHD.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))
                {
                    OPTRXHD.Rewind();
                    var ALLOWANCE = new BusinessLogic.ALLOWANCE(CONNECTIONS, TRANSACTIONS);
                    for (int i = 0; i < OPTRXHD.RowCount; i++)
                    {
                        ALLOWANCE.ClearDataSet();
                                             
                        bool _IS_ATDOLLAR = string.IsNullOrEmpty(OPTRXHD.PAYCODE) == false && OPTRXHD.PAYCODE.Length >= 2 && OPTRXHD.PAYCODE.Substring(0, 2) == "@$";

                        if (ALLOWANCE.LoadByKey(OPTRXHD.PAYCODE, PERIOD.Substring(0, 4)))
                        {
                            
                            if (ALLOWANCE.IS_NPITEM == "T")
                            {
                                OPTRXHD.MoveNext();
                                continue;
                            }

                            if (ALLOWANCE.IS_GROSS == "A" && !_IS_ATDOLLAR)
                            {
                                if (OPTRXHD.AMT_EE < 0)
                                    NALLOWWAGE += (Math.Abs(OPTRXHD.AMT_EE) * -1);
                                else NALLOWWAGE += (OPTRXHD.AMT_EE);
                            }
                            else if (ALLOWANCE.IS_GROSS == "D")
                            {
                                if (OPTRXHD.AMT_EE < 0)
                                    NDEDUCTWAGE += (Math.Abs(OPTRXHD.AMT_EE) * -1);
                                else NDEDUCTWAGE += (OPTRXHD.AMT_EE);
                            }
                            else
                            {
                                if (OPTRXHD.AMT_EE < 0)
                                    NDEDUCTWAGE += (Math.Abs(OPTRXHD.AMT_EE) * -1);
                                else
                                    NALLOWWAGE += (!_IS_ATDOLLAR ? (OPTRXHD.AMT_EE) : 0);
                            }
                        }
                        else
                        {
                            if (OPTRXHD.PAYCODE.Trim() != "")
                            {
                                OPTRXHD.MoveNext();
                                continue;
                            }
                        }

                        if (OPTRXHD.AMT_EE > 0 && OPTRXHD.PAYCODE.Length >= 2 && OPTRXHD.PAYCODE.Substring(0, 2) == "@$")
                        {
                            NTOTALCPFDEDUCT += (Math.Abs(OPTRXHD.AMT_EE) * -1);
                            NTOTALATDOLLAR += (OPTRXHD.AMT_EE);
                        }
                        else
                            //this is to compute NTOTALCPFDEDUCT only for NPL, $ and ABS paycodes
                            if (OPTRXHD.AMT_EE < 0
                                && ((OPTRXHD.PAYCODE.Length >= 4 && OPTRXHD.PAYCODE.Substring(1, 3) == "NPL") || OPTRXHD.PAYCODE.StartsWith("$", StringComparison.Ordinal) || (OPTRXHD.PAYCODE.Length >= 4 && OPTRXHD.PAYCODE.Substring(1, 3) == "ABS"))
                            )
                            NTOTALCPFDEDUCT += (Math.Abs(OPTRXHD.AMT_EE) * -1);

                        //this is to compute NTOTALDEDUCT
                        if (OPTRXHD.AMT_EE < 0)
                            NTOTALDEDUCT += (Math.Abs(OPTRXHD.AMT_EE) * -1);

                        if (OPTRXHD.AMT_EE > 0)
                        {
                            if (OPTRXHD.PAYCODE.StartsWith("BONU", StringComparison.Ordinal) || (_TORMENEX_ENABLED && OPTRXHD.PAYCODE.StartsWith("B0", StringComparison.Ordinal))) NBONUSAMT += OPTRXHD.AMT_EE;
                            NTOTALALLOW += OPTRXHD.AMT_EE;
                        }

                        OPTRXHD.MoveNext();
                    }
                }
            }

            // lib is replaced with a new Library here; YTDEMPLOYEEUpdate also formats through this
            // field.
            lib = new Library();

            NTOTALALLOW = lib.FltRound(NTOTALALLOW, 2);
            // Rounding to 8 places before 2 clears binary noise such as 0.30000000000000004;
            // signed totals round on their magnitude so negatives keep their sign.
            NTOTALDEDUCT = NTOTALDEDUCT < 0 ? (lib.FltRound(lib.FltRound(System.Math.Abs(NTOTALDEDUCT), 8), 2) * -1) : (lib.FltRound(lib.FltRound(NTOTALDEDUCT, 8), 2));
            NBONUSAMT = (lib.FltRound(lib.FltRound(NBONUSAMT, 8), 2));
            NTOTALCPFDEDUCT = NTOTALCPFDEDUCT < 0 ? (lib.FltRound(lib.FltRound(System.Math.Abs(NTOTALCPFDEDUCT), 8), 2) * -1) : (lib.FltRound(lib.FltRound(NTOTALCPFDEDUCT, 8), 2));
            NALLOWWAGE = (lib.FltRound(lib.FltRound(NALLOWWAGE, 8), 2));
            NDEDUCTWAGE = NDEDUCTWAGE < 0 ? (lib.FltRound(lib.FltRound(System.Math.Abs(NDEDUCTWAGE), 8), 2) * -1) : (lib.FltRound(lib.FltRound(NDEDUCTWAGE, 8), 2));


        }

        /// <summary>
        /// Returns the fixed amount of allowance CALLOWCODE for this employee in the current NYEAR
        /// and NMONTH, or NAMOUNT when the code is not in the allowance parameter table. Also
        /// caches the employee's service code and service amount.
        /// </summary>
        protected double GetFixAllowEmp(string CALLOWCODE, double NAMOUNT)
        {
            double GetFixAllowEmpRet = 0;
            PayrollCore.BusinessLogic.EMPLOYEE _EMP = new BusinessLogic.EMPLOYEE(CONNECTIONS, TRANSACTIONS);
            if (_EMP.LoadByKey(EMPCODE))
            {
                _SERVICE_CODE = _EMP.SERVICE_CODE;
                _TOTAL_SERVAMT = _EMP.TOTAL_SERVAMT;
            }
            _EMP = null;
            PayrollCore.DataAccess._PPARA_PR _ALLOWPARA = new DataAccess._PPARA_PR(CONNECTIONS, TRANSACTIONS);

            if (_ALLOWPARA.LoadByKey(CALLOWCODE))
            {
                int iStartYear = 0, iStartMonth = 0;
                int iEndMonth = 0, iEndYear = 0;
                int iDay = 0;
                int iCurrentCompareInt = 0;
                DataAccess._EMP_ALW EmpAllow = new DataAccess._EMP_ALW(CONNECTIONS, TRANSACTIONS);
                EmpAllow.LoadByKey(EMPCODE, CALLOWCODE);
                // Rows are scanned until one whose EMP_NO or ALLOW_CODE no longer matches; the
                // first row in range supplies the amount and ends the loop.
                for (int iNoOfRows = 0; iNoOfRows < EmpAllow.RowCount; iNoOfRows++)
                {

                    if (EmpAllow.EMP_NO.Trim() != EMPCODE.Trim())
                        break;

                    if (EmpAllow.ALLOW_CODE.Trim() != CALLOWCODE.Trim())
                        break;

                    // Months are compared as year*12+month; e.g. start 2024/3 gives 24291, end
                    // 2024/12 gives 24300 and current 2024/6 gives 24294, so that row applies.
                    iStartYear = EmpAllow.START_MTH + (EmpAllow.START_YEAR * 12);
                    iEndYear = EmpAllow.END_MTH + (EmpAllow.END_YEAR * 12);
                    iCurrentCompareInt = NMONTH + (NYEAR * 12);

                    //If the effective date is set, compare against the effective and end dates
                    if (EmpAllow.EFFDATE > DateTime.Parse("01/01/1900"))
                    {
                        // Effective and end dates replace the month and year columns; only year
                        // and month enter the comparison.
                        iStartYear = EmpAllow.EFFDATE.Year;
                        iStartMonth = EmpAllow.EFFDATE.Month;
                        iDay = EmpAllow.EFFDATE.Day;

                        if (EmpAllow.ENDDATE > DateTime.Parse("01/01/1900"))
                        {
                            iEndYear = EmpAllow.ENDDATE.Year;
                            iEndMonth = EmpAllow.ENDDATE.Month;
                            iDay = EmpAllow.ENDDATE.Day;
                        }
                        else
                        {
                            // Without an end date the range stays open through December 2999.
                            iEndYear = 2999;
                            iEndMonth = 12;
                        }

                        iStartYear = (iStartYear * 12) + iStartMonth;
                        iEndYear = (iEndYear * 12) + iEndMonth;

                        if (iCurrentCompareInt >= iStartYear && iCurrentCompareInt <= iEndYear)
                        {
                            GetFixAllowEmpRet = EmpAllow.AMT;
                            break;
                        }
                    }
                    else
                    {
                        // Without dates, a row whose start and end indexes are both 22801 or both
                        // 0 applies whatever the current month.
                        if (iStartYear == 22801 && iEndYear == 22801 || iStartYear == 0 && iEndYear == 0)
                        {
                            GetFixAllowEmpRet = EmpAllow.AMT;
                            break;
                        }
                        else if (iCurrentCompareInt >= iStartYear && iCurrentCompareInt <= iEndYear)
                        {
                            GetFixAllowEmpRet = EmpAllow.AMT;
                            break;
                        }
                    }
                    EmpAllow.MoveNext();
                }

                // If nothing matched, or the matched amount was 0, the service amount is used when
                // this allowance is the employee's service code.
                if (GetFixAllowEmpRet == 0)
                {
                    if (SERVICE_CODE == CALLOWCODE)
                        GetFixAllowEmpRet = TOTAL_SERVAMT;
                }
                EmpAllow = null;
            }
            else
            {
                //Allowance code not in the allowance master: use the given amount

                GetFixAllowEmpRet = NAMOUNT;
            }
            _ALLOWPARA = null;
            return GetFixAllowEmpRet;
        }
    }
}
