/*
 * Calculates an employee's wage figures for the EPF payroll run from stored pay transaction rows.
 * CalPayTrxAllwDedu walks the detail allowance and deduction rows, classifies each one by its
 * ALLOWANCE setup and pay-code prefix, and leaves rounded totals in shared fields.
 * CalPayTrxGrossWage and CalPayTrxNettWage then read those fields and add the BASIC, TOTAL_NPL,
 * SHIFTAMT, OTAMT and RESTAMT header amounts, so they rely on CalPayTrxAllwDedu having run first
 * for the same PERIOD, CYCLE, EMPCODE and TRIAL_RAN. Where the code checks IS_MULTI_CURRENCY for
 * "MULTI", it reads FAMOUNT_EE instead of AMT_EE. GetFixAllowEmp separately resolves a fixed
 * allowance amount from dated per-employee records, falling back to the employee's service amount
 * or the caller's default.
 */
using System;
using System.Linq;
using Lorrerex.PayrollCore.DataAccess;
using System.Data;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.Lib;
namespace Lorrerex.PayrollCore.Core
{
    public partial class MAL_EPF 
    {
        /// <summary>
        /// Service code read from the EMPLOYEE record in GetFixAllowEmp and compared there with the
        /// requested allowance code. If the employee lookup fails, this keeps whatever value an
        /// earlier call left.
        /// </summary>
        private string _cService_Code;
        /// <summary>
        /// Service amount paired with _cService_Code. GetFixAllowEmp returns it only when no
        /// employee allowance row gives a nonzero amount and the service code matches.
        /// </summary>
        private double _nTotal_ServAmt;


        
        // additionnal for multicurrency



        protected double CalPayTrxGrossWage()
        {
            // Gross wage starts from totals left by CalPayTrxAllwDedu and adds the first matching
            // row of each base pay code. If no header rows load, nGrossWage is returned as it
            // already stood, because it is only reset inside the row branch.
            _P_HTRX dPAYTRX = new _P_HTRX(CONNECTIONS,TRANSACTIONS);
            _P_DTRXAW dal = new _P_DTRXAW(CONNECTIONS,TRANSACTIONS);
            // Quoted, comma-separated pay-code list passed to LoadByKeyPayCodeIn. Only these codes
            // are looked up below.
            String paycodes = "'BASIC','TOTAL_NPL','SHIFTAMT','OTAMT','RESTAMT','TOTAL_ALLOWANCE'";
            DataTable dtPAYTRX = new DataTable();
            DataRow[] adr = null;
            if (dPAYTRX.LoadByKeyPayCodeIn(PERIOD, CYCLE, EMPCODE, paycodes, TRIAL_RAN))
            {
                dtPAYTRX = dPAYTRX.GetDataSet.Tables[0];
            }
            if (dtPAYTRX != null && dtPAYTRX.Rows.Count > 0)
            {
                // With CODE2 empty, the start is bonus plus the CPF-deduction total, which is zero
                // or negative as CalPayTrxAllwDedu builds it, and TOTAL_ALLOWANCE is added later.
                // Otherwise nAllowWage already carries the allowance side.
                if (CODE2 == "")
                    nGrossWage = nTotalBonus + nTotalCPFDeduct;
                else
                    nGrossWage = nAllowWage;

                // Only adr[0] is read, so a code repeated on several rows counts once. Example:
                // CODE2 empty, nTotalBonus 500 and nTotalCPFDeduct -100 give 400; adding BASIC
                // 3000 and OTAMT 250 gives 3650 before TOTAL_ALLOWANCE.
                adr = dtPAYTRX.Select("PAYCODE='BASIC'");
                if (adr.Length != 0)
                {
                    if (adr != null && adr.Length != 0)
                    {
                        nGrossWage = nGrossWage + Convert.ToDouble(adr[0]["AMT_EE"]);
                    }
                }

                adr = dtPAYTRX.Select("PAYCODE='TOTAL_NPL'");
                if (adr.Length != 0)
                {
                    if (adr != null && adr.Length != 0)
                    {
                        nGrossWage = nGrossWage + Convert.ToDouble(adr[0]["AMT_EE"]);
                    }
                }

                adr = dtPAYTRX.Select("PAYCODE='SHIFTAMT'");
                if (adr.Length != 0)
                {
                    if (adr != null && adr.Length != 0)
                    {
                        nGrossWage = nGrossWage + Convert.ToDouble(adr[0]["AMT_EE"]);
                    }
                }

                adr = dtPAYTRX.Select("PAYCODE='OTAMT'");
                if (adr.Length != 0)
                {
                    if (adr != null && adr.Length != 0)
                    {
                        nGrossWage = nGrossWage + Convert.ToDouble(adr[0]["AMT_EE"]);
                    }
                }

                adr = dtPAYTRX.Select("PAYCODE='RESTAMT'");
                if (adr.Length != 0)
                {
                    if (adr != null && adr.Length != 0)
                    {
                        nGrossWage = nGrossWage + Convert.ToDouble(adr[0]["AMT_EE"]);
                    }
                }

                if (CODE2 == "") //covered in CalPayTrxAllwDedu
                {
                    adr = dtPAYTRX.Select("PAYCODE='TOTAL_ALLOWANCE'");
                    if (adr.Length != 0)
                    { 
                        if (adr != null && adr.Length != 0)
                        {
                            // Only this item switches to FAMOUNT_EE in multi-currency mode; the
                            // base codes above always read AMT_EE. Here the flag is trimmed before
                            // the compare.
                            if (IS_MULTI_CURRENCY.Trim() == "MULTI")
                            {
                                nGrossWage = nGrossWage + Convert.ToDouble(adr[0]["FAMOUNT_EE"]);
                            }
                            else
                            { nGrossWage = nGrossWage + Convert.ToDouble(adr[0]["AMT_EE"]);}
                        }
                    }
                }
            }
           return nGrossWage;
        }

        /// <summary>
        /// Net wage sums the base codes from the header rows, then adds the deduction and allowance
        /// totals from CalPayTrxAllwDedu, the employee EPF, voluntary EPF, SOCSO and EIS amounts,
        /// and the tax total. Every term is added, so a deduction lowers the result only through
        /// its own sign. Example, single currency, cycle not S or B: BASIC 3000 + OTAMT 200 +
        /// nTotalDeduct -150 + nTotalAllow 300 = 3350 before contributions and tax.
        /// </summary>
        protected double CalPayTrxNettWage()
        {
            double Total=0;
            _P_HTRX dPAYTRX = new _P_HTRX(CONNECTIONS,TRANSACTIONS);

            // TOTAL_ALLOWANCE is left out of this list, because allowances enter through
            // nTotalAllow instead.
            String strcond = "'BASIC','TOTAL_NPL','SHIFTAMT','OTAMT','RESTAMT'";
            DataTable dtPAYTRX = new DataTable();
            DataRow[] adr = null;

            // dtPAYTRX was just created empty, so this condition holds and the load always runs.
            if (dtPAYTRX == null || dtPAYTRX.Rows.Count == 0)
            {
                if (dPAYTRX.LoadByKeyPayCodeIn(PERIOD, CYCLE, EMPCODE, strcond, TRIAL_RAN))
                {
                    dtPAYTRX = dPAYTRX.GetDataSet.Tables[0];
                }
            }


            if (dtPAYTRX != null && dtPAYTRX.Rows.Count > 0)
            {
                adr = dtPAYTRX.Select("PAYCODE='BASIC'");
                // For cycles "S" and "B" basic pay is left out of the net total. In multi-currency
                // mode every base code in this method reads FAMOUNT_EE.
                if (CYCLE != "S" && CYCLE != "B" && adr.Length != 0)
                {
                    if (adr != null && adr.Length != 0)
                    {
                        if (IS_MULTI_CURRENCY == "MULTI")
                        {
                            Total = Total +  Convert.ToDouble(adr[0]["FAMOUNT_EE"]);
                        }
                        else
                        { Total = Total + Convert.ToDouble(adr[0]["AMT_EE"]);}
                    }
                }

                adr = dtPAYTRX.Select("PAYCODE='TOTAL_NPL'");
                if (adr.Length != 0)
                {
                    if (IS_MULTI_CURRENCY == "MULTI")
                    { Total = Total + Convert.ToDouble(adr[0]["FAMOUNT_EE"]); }
                    else
                    { Total = Total + Convert.ToDouble(adr[0]["AMT_EE"]); }
                }

                adr = dtPAYTRX.Select("PAYCODE='SHIFTAMT'");
                if (adr.Length != 0)
                {
                    if (IS_MULTI_CURRENCY == "MULTI")
                    { Total = Total + Convert.ToDouble(adr[0]["FAMOUNT_EE"]); }
                    else
                    { Total = Total + Convert.ToDouble(adr[0]["AMT_EE"]); }
                }

                adr = dtPAYTRX.Select("PAYCODE='OTAMT'");
                if (adr.Length != 0)
                {
                    if (IS_MULTI_CURRENCY == "MULTI")
                    { Total = Total + Convert.ToDouble(adr[0]["FAMOUNT_EE"]); }
                    else
                    { Total = Total + Convert.ToDouble(adr[0]["AMT_EE"]); }
                }

                adr = dtPAYTRX.Select("PAYCODE='RESTAMT'");
                if (adr.Length != 0)
                {
                    if (IS_MULTI_CURRENCY == "MULTI")
                    { Total = Total + Convert.ToDouble(adr[0]["FAMOUNT_EE"]); }
                    else
                    { Total = Total + Convert.ToDouble(adr[0]["AMT_EE"]); }
                }
            }

            // CalPayTrxAllwDedu only adds negative values to nTotalDeduct, so adding it here
            // subtracts the deductions.
            Total = Total + nTotalDeduct;

            // nTotalAllow holds the positive non-tax rows, which include positive "@$" and bonus
            // rows.
            Total = Total + nTotalAllow;

            // The flag picks either the multi-currency or the local-currency contribution fields.
            // Each is added as it stands, so its sign decides whether it raises or lowers the
            // total.
            Total = Total + (IS_MULTI_CURRENCY == "MULTI" ? famountEpfEE : EmployeeEPF_Pay);
            Total = Total + (IS_MULTI_CURRENCY == "MULTI" ? famountVolEE : EmployeeEPFVOL_Pay);
            Total = Total + (IS_MULTI_CURRENCY == "MULTI" ? famountSocsoEE : SOCSO_EmpEe);
            // nTotalTax has no alternative field here; it is already in the currency that
            // CalPayTrxAllwDedu's branch read.
            Total = Total + nTotalTax;
            Total = Total + (IS_MULTI_CURRENCY == "MULTI" ? famountEisEE : EIS_EmpEe);

            return Total;
                         
            
        }

        /// <summary>
        /// Zeroes and rebuilds the seven totals from the detail rows, and must run before the gross
        /// and net calculations. The two branches walk the rows the same way, reading FAMOUNT_EE or
        /// AMT_EE, so a change to one must be mirrored in the other.
        /// </summary>
        protected void CalPayTrxAllwDedu()
        {
            
            // Resetting first makes each call start fresh; if no detail rows load, all seven
            // totals stay zero.
            nAllowWage = 0;
            nDeductWage = 0;
            nTotalDeduct = 0;
            nTotalCPFDeduct = 0;
            nTotalAllow = 0;
            nTotalBonus = 0;
            nTotalTax = 0;

            _P_DTRXAW dal = new _P_DTRXAW(CONNECTIONS,TRANSACTIONS);
            if (dal.RowCount > 0)
                dal.ClearDataSet();

            //******************** for mult-currency starts ************
            if (IS_MULTI_CURRENCY == "MULTI")
            {
                // Each row is matched to its ALLOWANCE setup for the year taken from the first
                // four characters of PERIOD, so PERIOD needs at least four characters.
                if (dal.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))  //list all allowance or deductions from detail table
                {
                    dal.Rewind();
                    ALLOWANCE dALOW = new ALLOWANCE(CONNECTIONS,TRANSACTIONS);
                    for (Int32 i = 0; i < dal.RowCount; i++)
                    {
                        // dALOW is reused for every row and cleared before each lookup. For a
                        // blank pay code with no setup, the IS_PCB checks below see the cleared
                        // object.
                        dALOW.ClearDataSet();
                        if (dALOW.LoadByKey(dal.PAYCODE, PERIOD.Substring(0, 4)))  //get allowance info
                        {
                            // Rows flagged IS_NPITEM "T" touch none of the totals. Every continue
                            // must call MoveNext itself, since only MoveNext advances the row
                            // cursor.
                            if (dALOW.IS_NPITEM == "T")
                            {
                                dal.MoveNext();
                                continue;
                            }

                            // IS_GROSS "A" sends the signed amount to nAllowWage and "D" to
                            // nDeductWage. Any other value sends negatives to nDeductWage and
                            // positives to nAllowWage, except a positive PCB, which adds nothing.
                            // A negative amount is added as its own negative value.
                            if (dALOW.IS_GROSS == "A")
                                if(dal.FAMOUNT_EE <0)
                                    nAllowWage += (System.Math.Abs(dal.FAMOUNT_EE)*-1);
                                else
                                nAllowWage += dal.FAMOUNT_EE;
                            else if (dALOW.IS_GROSS == "D")
                                if (dal.FAMOUNT_EE < 0)
                                    nDeductWage += (System.Math.Abs(dal.FAMOUNT_EE)*-1);
                                else
                                nDeductWage += dal.FAMOUNT_EE;
                            else
                           {
                                if (dal.FAMOUNT_EE < 0)
                                {
                                    nDeductWage += (System.Math.Abs(dal.FAMOUNT_EE)*-1);
                                }
                                else
                                {
                                    if (dal.PAYCODE.Trim() != "PCB")
                                    {
                                        nAllowWage += dal.FAMOUNT_EE;
                                    }
                                    else
                                    {
                                        nAllowWage += 0;
                                    }
                                }
                            }
                        }
                        else if (dal.PAYCODE.Trim() != "")  //allowance can be imported, therefore exist as null.
                        {
                            dal.MoveNext();
                            continue;
                        }

                        // CP39 and PCB amounts go to nTotalTax with their stored sign and are kept
                        // out of nTotalAllow.
                        if (dal.PAYCODE.Trim() == "CP39" || dal.PAYCODE.Trim() == "PCB")
                        {
                            nTotalTax += dal.FAMOUNT_EE;
                        }
                        else
                        {
                            // A positive "@$" amount is subtracted from nTotalCPFDeduct yet still
                            // counted in nTotalAllow below. Example: "@$A" at 50 makes
                            // nTotalCPFDeduct -50 and nTotalAllow +50.
                            if (dal.FAMOUNT_EE > 0 && (dal.PAYCODE.Length >=2 && dal.PAYCODE.Substring(0, 2) == "@$")) //@$ - the adjustment of CPF, used in CPF algorithm - AM_PCM - CPF_HAS_SHisOK()
                            {
                                nTotalCPFDeduct += (System.Math.Abs(dal.FAMOUNT_EE)*-1);
                            }
                            else if (dal.FAMOUNT_EE < 0)
                            {
                                // A negative row whose second to fourth characters read "NPL" or
                                // "ABS", or whose first character is "$", counts in both
                                // nTotalCPFDeduct and nTotalDeduct; other negatives go to
                                // nTotalDeduct only. Substring(1, 3) is evaluated first, so such
                                // codes need at least four characters. Example: "XNPL" at -120
                                // adds -120 to both totals.
                                if (
                                    (dal.PAYCODE.Substring(1, 3) == "NPL" || dal.PAYCODE.Substring(0, 1) == "$") || 
                                    dal.PAYCODE.Substring(1, 3) == "ABS"
                                )
                                {
                                    nTotalCPFDeduct += (System.Math.Abs(dal.FAMOUNT_EE)*-1);
                                    nTotalDeduct += (System.Math.Abs(dal.FAMOUNT_EE)*-1);
                                }
                                else if (dal.PAYCODE.Trim() != "@NPL")
                                    nTotalDeduct += (System.Math.Abs(dal.FAMOUNT_EE)*-1);
                            }
                        }

                        // Only positive amounts feed nTotalBonus and nTotalAllow. A bonus needs a
                        // code starting "BONU" and a setup with IS_PCB "T".
                        if (dal.FAMOUNT_EE > 0)
                        {
                            if (dal.PAYCODE.Length >= 4 && dal.PAYCODE.Substring(0, 4) == "BONU" && dALOW.IS_PCB == "T")
                            {
                                nTotalBonus = nTotalBonus + dal.FAMOUNT_EE;
                            }
                            else if (dALOW.IS_PCB == "T")
                            {
                            }

                            if (dal.PAYCODE.Trim() != "CP39" && dal.PAYCODE.Trim() != "PCB")
                            {
                                nTotalAllow = nTotalAllow + dal.FAMOUNT_EE;
                            }
                        }

                        dal.MoveNext();
                    }
                }
            }
            else
            {
                // Same classification as the multi-currency branch, but reading AMT_EE.
                if (dal.LoadByKey(PERIOD, CYCLE, EMPCODE, TRIAL_RAN))  //list all allowance or deductions from detail table
                {
                    dal.Rewind();
                    ALLOWANCE dALOW = new ALLOWANCE(CONNECTIONS,TRANSACTIONS);
                    for (Int32 i = 0; i < dal.RowCount; i++)
                    {
                        dALOW.ClearDataSet();
                        if (dALOW.LoadByKey(dal.PAYCODE, PERIOD.Substring(0, 4)))  //get allowance info
                        {
                            if (dALOW.IS_NPITEM == "T")
                            {
                                dal.MoveNext();
                                continue;
                            }

                            if (dALOW.IS_GROSS == "A")
                                if (dal.AMT_EE < 0)
                                    nAllowWage += (System.Math.Abs(dal.AMT_EE) * -1);
                                else
                                    nAllowWage += dal.AMT_EE;
                            else if (dALOW.IS_GROSS == "D")
                                if (dal.AMT_EE < 0)
                                    nDeductWage += (System.Math.Abs(dal.AMT_EE) * -1);
                                else
                                    nDeductWage += dal.AMT_EE;
                            else
                            {
                                if (dal.AMT_EE < 0)
                                {
                                    nDeductWage += (System.Math.Abs(dal.AMT_EE) * -1);
                                }
                                else
                                {
                                    if (dal.PAYCODE.Trim() != "PCB")
                                    {
                                        nAllowWage += dal.AMT_EE;
                                    }
                                    else
                                    {
                                        nAllowWage += 0;
                                    }
                                }
                            }
                        }
                        else if (dal.PAYCODE.Trim() != "")  //allowance can be imported, therefore exist as null.
                        {
                            dal.MoveNext();
                            continue;
                        }

                        // As above, tax codes feed only nTotalTax, with their sign kept.
                        if (dal.PAYCODE.Trim() == "CP39" || dal.PAYCODE.Trim() == "PCB")
                        {
                            nTotalTax += dal.AMT_EE;
                        }
                        else
                        {
                            if (dal.AMT_EE > 0 && (dal.PAYCODE.Length >=2 && dal.PAYCODE.Substring(0, 2) == "@$")) //@$ - the adjustment of CPF, used in CPF algorithm - AM_PCM - CPF_HAS_SHisOK()
                            {
                                nTotalCPFDeduct += (System.Math.Abs(dal.AMT_EE) * -1);
                            }
                            else if (dal.AMT_EE < 0)
                            {
                                // Same prefix rule as above; codes reaching this test need at
                                // least four characters.
                                if (
                                    (dal.PAYCODE.Substring(1, 3) == "NPL" || dal.PAYCODE.Substring(0, 1) == "$") ||
                                    dal.PAYCODE.Substring(1, 3) == "ABS"
                                )
                                {
                                    nTotalCPFDeduct += (System.Math.Abs(dal.AMT_EE) * -1);
                                    nTotalDeduct += (System.Math.Abs(dal.AMT_EE) * -1);
                                }
                                else if (dal.PAYCODE.Trim() != "@NPL")
                                    nTotalDeduct += (System.Math.Abs(dal.AMT_EE) * -1);
                            }
                        }

                        if (dal.AMT_EE > 0)
                        {
                            if (dal.PAYCODE.Length >= 4 && dal.PAYCODE.Substring(0, 4) == "BONU" && dALOW.IS_PCB == "T")
                            {
                                nTotalBonus = nTotalBonus + dal.AMT_EE;
                            }
                            else if (dALOW.IS_PCB == "T")
                            {
                            }

                            if (dal.PAYCODE.Trim() != "CP39" && dal.PAYCODE.Trim() != "PCB")
                            {
                                nTotalAllow = nTotalAllow + dal.AMT_EE;
                            }
                        }

                        dal.MoveNext();
                    }
                }
            }

            // LibObj is replaced with a new Library on each call.
            LibObj = new Library();

            // Each total goes through two FltRound passes, with 8 and then 2 as the precision
            // argument.
            nTotalAllow = LibObj.FltRound(LibObj.FltRound(nTotalAllow, 8), 2);
            // Totals that can be negative are rounded by magnitude with the sign restored, so -x
            // rounds to the negative of what x rounds to. nTotalAllow, nTotalBonus and nAllowWage
            // are rounded directly.
            nTotalDeduct = nTotalDeduct < 0 ? LibObj.FltRound(LibObj.FltRound(System.Math.Abs(nTotalDeduct), 8), 2) * -1 : LibObj.FltRound(LibObj.FltRound(nTotalDeduct, 8), 2);
            nTotalBonus = LibObj.FltRound(LibObj.FltRound(nTotalBonus, 8), 2);
            nTotalCPFDeduct = nTotalCPFDeduct < 0 ? LibObj.FltRound(LibObj.FltRound(System.Math.Abs(nTotalCPFDeduct), 8), 2) * -1 : LibObj.FltRound(LibObj.FltRound(nTotalCPFDeduct, 8), 2);
            nAllowWage = LibObj.FltRound(LibObj.FltRound(nAllowWage, 8), 2);
            nDeductWage = nDeductWage < 0 ? LibObj.FltRound(LibObj.FltRound(System.Math.Abs(nDeductWage), 8), 2) * -1 : LibObj.FltRound(LibObj.FltRound(nDeductWage, 8), 2);
            nTotalTax = nTotalTax < 0 ? LibObj.FltRound(LibObj.FltRound(System.Math.Abs(nTotalTax), 8), 2) * -1 : LibObj.FltRound(LibObj.FltRound(nTotalTax, 8), 2);

        }

        /// <summary>
        /// Returns the fixed allowance amount for CALLOWCODE in the current nYear and nMonth. If
        /// _PPARA_PR has no record for the code, NAMOUNT comes back unchanged. Otherwise the first
        /// employee allowance row whose period covers the month supplies AMT; failing that, the
        /// service amount applies, or 0 if neither does.
        /// </summary>
        protected double GetFixAllowEmp(string CALLOWCODE, double NAMOUNT)
        {
            //---CHECK EMPLOYEE SPESIFIC ALLOWANCE

            EMPLOYEE dal = new EMPLOYEE(CONNECTIONS,TRANSACTIONS);

            // A failed lookup leaves both fields as an earlier call set them.
            if (dal.LoadByKey(EMPCODE))
            {
                // These are stored in the private fields, which the fallback below reads.
                _cService_Code = dal.SERVICE_CODE;
                _nTotal_ServAmt = dal.TOTAL_SERVAMT;
            }
            dal = null;

            // Zero also means nothing was found, so a matching row whose AMT is 0 still lets the
            // service-amount fallback apply.
            double NSPEAMOUNT = 0;
            _PPARA_PR dPPARA_PR = new _PPARA_PR(CONNECTIONS,TRANSACTIONS);

            if (dPPARA_PR.LoadByKey(CALLOWCODE))
            {
                _EMP_ALW dEMP_ALW = new _EMP_ALW(CONNECTIONS,TRANSACTIONS);

                dEMP_ALW.LoadByKey(EMPCODE, CALLOWCODE);

                // Rows are read in loaded order. The loop stops at the first row for another
                // employee or allowance code, or at the first row whose period covers the month.
                for (Int32 i = 0; i < dEMP_ALW.RowCount; i++)
                {
                    if (dEMP_ALW.EMP_NO != EMPCODE)
                    { break; }

                    if (dEMP_ALW.ALLOW_CODE != CALLOWCODE)
                    { break; }

                    Int32 nSYEAR, nEYEAR, nSMONTH, nEMONTH, nSDAY;
                    Int32 nSTART, nEND, nMONTH;
                    // Periods are compared as month indexes, year*12 + month. Example: year 2024,
                    // month 3 gives 24291.
                    nSTART = dEMP_ALW.START_MTH + dEMP_ALW.START_YEAR * 12;
                    nEND = dEMP_ALW.END_MTH + dEMP_ALW.END_YEAR * 12;
                    nMONTH = this.nMonth + this.nYear * 12;
                    // Only an EFFDATE after 01/01/1900 counts as set. When it is set, EFFDATE and
                    // ENDDATE replace the stored START and END year and month.
                    if (dEMP_ALW.EFFDATE > DateTime.Parse("01/01/1900"))
                    {
                        nSYEAR = dEMP_ALW.EFFDATE.Year;
                        nSMONTH = dEMP_ALW.EFFDATE.Month;
                        nSDAY = dEMP_ALW.EFFDATE.Day;

                        // With no ENDDATE the range runs to year 2999, month 12 (index 36000).
                        // Example: effective year 2023, month 11 gives a start of 24287, so index
                        // 24291 falls inside and AMT is used.
                        if (dEMP_ALW.ENDDATE > DateTime.Parse("01/01/1900"))
                        {
                            nEYEAR = dEMP_ALW.ENDDATE.Year;
                            nEMONTH = dEMP_ALW.ENDDATE.Month;
                            nSDAY = dEMP_ALW.ENDDATE.Day;
                        }
                        else
                        {
                            nEYEAR = 2999;
                            nEMONTH = 12;
                        }

                        nSTART = nSYEAR * 12 + nSMONTH;
                        nEND = nEYEAR * 12 + nEMONTH;

                        //check berdasarkan start year, month, end year, end month
                        if (nMONTH >= nSTART && nMONTH <= nEND)
                        {
                            NSPEAMOUNT = dEMP_ALW.AMT;
                            break;
                        }
                    }
                    else //legacy -- kalau takde effdate, check tahun lanvodex bulan sahaje
                    {
                        // For undated rows, START and END both equal to 22801 (1900*12 + 1, year
                        // 1900 month 1) or both 0 make the row apply to every month.
                        if ((nSTART == 22801 && nEND == 22801) || (nSTART == 0 && nEND == 0))
                        {
                            NSPEAMOUNT = dEMP_ALW.AMT;
                            break;
                        }
                        else
                        {
                            // Otherwise the stored START and END must bracket the current month
                            // index, with both ends inclusive.
                            if (nMONTH >= nSTART && nMONTH <= nEND)
                            {
                                NSPEAMOUNT = dEMP_ALW.AMT;
                                break;
                            }
                        }
                    }

                    dEMP_ALW.MoveNext();
                }

                // The fallback needs both a _PPARA_PR record for the code and an employee service
                // code equal to CALLOWCODE.
                if (NSPEAMOUNT == 0)
                {
                    //if nso specified employe alw then check staff category alw
                    if (this._cService_Code == CALLOWCODE)
                        NSPEAMOUNT = this._nTotal_ServAmt;
                }

                dEMP_ALW = null;
            }
            else
                NSPEAMOUNT = NAMOUNT;

            dPPARA_PR = null;

            return NSPEAMOUNT;
        }

    }
}
