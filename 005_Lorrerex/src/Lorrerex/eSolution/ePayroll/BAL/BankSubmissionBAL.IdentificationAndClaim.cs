/*
 * Helpers for the bank submission logic. They pick an employee identification number from a
 * parameter dictionary, based on the submission type and its setup codes, and they reshape amounts
 * and dates and produce fixed bank-specific field values. ReturnIdentificationNumberBasedOnSetup
 * also returns a numeric id type through an out parameter, and ReturnHardCodedValue uses such a
 * type to place the id inside a pipe-delimited field. UpdateClaimPaymentPeriod works on the
 * caller's connection and transaction. It finds a date range from pay-group period records,
 * selects bank-paid employees for the login period, and marks their approved medical claims for
 * transfer into that payroll period with the $CLMGIRO code and the cycle.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using System.ServiceModel;
using System.Security.Cryptography;
using System.Web.Script.Serialization;
using EpayrollServiceLibrary;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using Lorrerex.DbUtil;
using Lorrerex.DbUtil.Utility;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;
using Lorrerex.PayrollCore.BusinessLogic;
using Lorrerex.PayrollCore.DataAccess;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class.Payroll.BusinessLogic;
using Lorrerex.PayrollCore;
using System.Globalization;
using System.Transactions;
using NPOI;


namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class BankSubmissionBAL : BaseBAL, IBankSubmissionBAL
    {
        /// <summary>
        /// Picks which identity value (new IC, old IC, passport, beneficiary or SOCSO number) to
        /// return for a submission type, using that type's setup code from parameters. The chosen
        /// kind comes back as a number in IdType. Flags can then replace the text with the
        /// beneficiary number or blank it out. IdType itself is never changed by those later flags.
        /// </summary>
        private string ReturnIdentificationNumberBasedOnSetup(Dictionary<string, object> parameters, Boolean isRequiredRemovePunctuation, string GenerateType, Boolean isSpecificId, int specificIdType, Boolean isGetBeneficiary, Boolean isOnlyGetBeneficiary, Boolean isOnlyGetPayItemSetup, out int IdType)
        {
            string Results = string.Empty;
            // NEW_IC, OLD_IC and PASSPORT_NO are read with the indexer, so they must be present
            // and non-null or the call throws. The optional keys below fall back to an empty
            // string.
            string New_ic = parameters["NEW_IC"].ToString().Trim();
            string Old_ic = parameters["OLD_IC"].ToString().Trim();
            string Passport_no = parameters["PASSPORT_NO"].ToString().Trim();
            string beneficiary_no = parameters.ContainsKey("BENEFICIARY_NO") ? parameters["BENEFICIARY_NO"].ToString().Trim() : "";
            string socso_ssn = parameters.ContainsKey("SOCSO_SSN") ? parameters["SOCSO_SSN"].ToString().Trim() : "";
            string socso_ssfw = parameters.ContainsKey("SOCSO_SSFW") ? parameters["SOCSO_SSFW"].ToString().Trim() : "";
            // The setup codes are not trimmed, so a value such as " 1" matches no case and falls
            // to the default branch.
            string IdTypePayItemSetup = parameters.ContainsKey("IDTYPE") ? parameters["IDTYPE"].ToString() : ""; // may be useful when check with option, only get of specified idtype
            string IsBnkOldSetup = parameters.ContainsKey("IS_BNK_OLD") ? parameters["IS_BNK_OLD"].ToString() : "";
            string IsEPFOldSetup = parameters.ContainsKey("IS_EPF_OLD") ? parameters["IS_EPF_OLD"].ToString() : "";
            string SocsoOld = parameters.ContainsKey("SOCSO_OLD") ? parameters["SOCSO_OLD"].ToString() : "";
            string IsEISOldSetup = parameters.ContainsKey("IS_EIS_OLD") ? parameters["IS_EIS_OLD"].ToString() : "";
            string IsEAOldSetup = parameters.ContainsKey("IS_EA_OLD") ? parameters["IS_EA_OLD"].ToString() : "";
            // IdType stays 0 and the result stays empty when GenerateType matches none of the
            // branches below.
            IdType = 0;

            // Only the identity numbers are cleaned. The setup codes read above are compared as
            // given.
            if (isRequiredRemovePunctuation)
            {
                New_ic = Removepunctuation(New_ic);
                Old_ic = Removepunctuation(Old_ic);
                Passport_no = Removepunctuation(Passport_no);
                beneficiary_no = Removepunctuation(beneficiary_no);

                socso_ssn = Removepunctuation(socso_ssn);
                socso_ssfw = Removepunctuation(socso_ssfw);
            }

            #region Bank
            // An empty GenerateType is treated the same as a bank (IBG) submission.
            if (GenerateType == "IBG" || GenerateType == string.Empty)
            {
                // In this branch IDTYPE is ignored and IS_BNK_OLD alone decides. Here "4" returns
                // the beneficiary number with type 4 and the empty default is type 5. In the other
                // bank branches, type 4 is the empty default.
                if (isOnlyGetPayItemSetup)// overriden
                {
                    switch (IsBnkOldSetup)
                    {
                        case "1":
                            Results = New_ic;
                            IdType = 1;// Mandotory
                            break;
                        case "2":
                            Results = Old_ic;
                            IdType = 2;// Mandotory
                            break;
                        case "3":
                            Results = Passport_no;
                            IdType = 3;// Mandotory
                            break;
                        case "4":
                            Results = beneficiary_no;
                            IdType = 4;
                            break;
                        default:
                            Results = string.Empty;
                            IdType = 5;
                            break;
                    }
                }
                else
                {
                    // With no IDTYPE in parameters, the bank setup code IS_BNK_OLD decides, and
                    // beneficiary is not an option here.
                    if (string.IsNullOrEmpty(IdTypePayItemSetup)) // dont overriden
                    {
                        switch (IsBnkOldSetup)
                        {
                            case "1":
                                Results = New_ic;
                                IdType = 1;// Mandotory
                                break;
                            case "2":
                                Results = Old_ic;
                                IdType = 2;// Mandotory
                                break;
                            case "3":
                                Results = Passport_no;
                                IdType = 3;// Mandotory
                                break;
                            default:
                                Results = string.Empty;
                                IdType = 4;
                                break;
                        }
                    }
                    else // Overriden
                    {
                        // A non-empty IDTYPE takes precedence over IS_BNK_OLD.
                        switch (IdTypePayItemSetup)
                        {
                            case "1":
                                Results = New_ic;
                                IdType = 1;
                                break;
                            case "2":
                                Results = Old_ic;
                                IdType = 2;
                                break;
                            case "3":
                                Results = Passport_no;
                                IdType = 3;
                                break;
                            default:
                                Results = string.Empty;
                                IdType = 4;
                                break;
                        }
                    }
                }
            }
            #endregion

            else if (GenerateType == "EPF")
            {
                // EPF uses IS_EPF_OLD with the same 1/2/3 mapping, and type 4 means nothing
                // matched.
                switch (IsEPFOldSetup)
                {
                    case "1":
                        Results = New_ic;
                        IdType = 1;// Mandotory
                        break;
                    case "2":
                        Results = Old_ic;
                        IdType = 2;// Mandotory
                        break;
                    case "3":
                        Results = Passport_no;
                        IdType = 3;// Mandotory
                        break;
                    default:
                        Results = string.Empty;
                        IdType = 4;
                        break;
                }
            }
            else if (GenerateType == "SOCSO")
            {
                // SOCSO has its own code set. "3" returns the SSN, "W" returns the SSFW number as
                // type 4, and anything else gives type 5.
                switch (SocsoOld)
                {
                    case "1":
                        Results = New_ic;
                        IdType = 1;// Mandotory
                        break;
                    case "2":
                        // Falls back from old IC to passport to new IC. For example, OLD_IC "" and
                        // PASSPORT_NO "A123" give "A123", and IdType is still 2.
                        Results = string.IsNullOrEmpty(Old_ic) ? (string.IsNullOrEmpty(Passport_no) ? New_ic : Passport_no) : Old_ic;
                        IdType = 2;
                        break;
                    case "3":
                        Results = socso_ssn;
                        IdType = 3;// Mandotory
                        break;
                    case "W":
                        Results = socso_ssfw;
                        IdType = 4;
                        break;
                    default:
                        Results = string.Empty;
                        IdType = 5;
                        break;
                }
            }
            else if (GenerateType == "EIS")
            {
                // EIS follows the EPF mapping, driven by IS_EIS_OLD.
                switch (IsEISOldSetup)
                {
                    case "1":
                        Results = New_ic;
                        IdType = 1;// Mandotory
                        break;
                    case "2":
                        Results = Old_ic;
                        IdType = 2;// Mandotory
                        break;
                    case "3":
                        Results = Passport_no;
                        IdType = 3;// Mandotory
                        break;
                    default:
                        Results = string.Empty;
                        IdType = 4;
                        break;
                }
            }
            else if (GenerateType == "LHDN")
            {
                // LHDN uses IS_EA_OLD with the same 1/2/3 mapping.
                switch (IsEAOldSetup)
                {
                    case "1":
                        Results = New_ic;
                        IdType = 1;// Mandotory
                        break;
                    case "2":
                        Results = Old_ic;
                        IdType = 2;// Mandotory
                        break;
                    case "3":
                        Results = Passport_no;
                        IdType = 3;// Mandotory
                        break;
                    default:
                        Results = string.Empty;
                        IdType = 4;
                        break;
                }
            }


            // Only the text is swapped for the beneficiary number, and only when IDTYPE is
            // present. IdType keeps the value chosen above.
            if (isGetBeneficiary)
            {
                if (!string.IsNullOrEmpty(IdTypePayItemSetup))
                {
                    Results = beneficiary_no;
                }
            }

            // Runs after isGetBeneficiary, so it wins. Without IDTYPE the result is blank, even
            // when an IC was found above.
            if (isOnlyGetBeneficiary)
            {
                if (!string.IsNullOrEmpty(IdTypePayItemSetup))
                {
                    Results = beneficiary_no;
                }
                else
                {
                    Results = string.Empty;
                }
            }


            // for particular DI id
            if (isSpecificId)
            {
                // Compares the type chosen by the setup, not what the beneficiary flags did to the
                // text. For example, IS_EPF_OLD "1" gives type 1, and with specificIdType 3 the
                // result becomes "".
                if (IdType != specificIdType)
                {
                    Results = string.Empty;
                }
            }


            return Results;
        }

        /// <summary>
        /// Turns an amount into a string. With both flags set, the integer and fraction digits are
        /// joined without a separator, and a zero fraction is dropped.
        /// </summary>
        private string ReturnDecimalAmountAsStringAfterSplit(decimal Amount, Boolean isRequiredSplit, Boolean isDoCombine)
        {
            string Results = string.Empty;
            // decimal.ToString keeps the stored scale, so 100.50m becomes "100.50" and not
            // "100.5".
            string Amt = Amount.ToString();
            string maxVal = string.Empty;
            string minVal = string.Empty;
            string[] spArr = null;
            if (isRequiredSplit)
            {
                spArr = Amt.Split('.');
            }

            if (isDoCombine)
            {
                // A single part means the text had no '.', so the whole number is the result.
                if (spArr.Length == 1)
                {
                    maxVal = spArr[0];// if have no decimal
                    Results = maxVal;
                }
                else if (spArr.Length > 1)
                {
                    maxVal = spArr[0];
                    // A fraction parsing to zero is dropped. For example, 123.00 gives "123",
                    // 123.45 gives "12345", and 100.50 gives "10050".
                    if (decimal.Parse(spArr[1]) != 0)
                    {
                        minVal = spArr[1];
                    }
                    Results = maxVal + minVal;
                }
                else
                {
                    Results = string.Empty;
                }
            }
            else
            {
                // Without combining, the plain ToString text is returned, even if a split was
                // done.
                Results = Amt;
            }
            return Results;
        }

        /// <summary>
        /// Returns a fixed or formatted value for a few bank and formula code pairs, and an empty
        /// string for all others. The results argument is the id text, and idType is the kind
        /// returned by ReturnIdentificationNumberBasedOnSetup.
        /// </summary>
        private string ReturnHardCodedValue(string selectedBankCodes, string selectedFormulaCode, Dictionary<string, object> parameters, string results, int idType)
        {
            string Results = string.Empty;

            if (selectedBankCodes == "AMB_NPS")
            {
                if (selectedFormulaCode == "PPC")
                {
                    // Depends on the class fields bankResident and tempPayMode, which are set
                    // outside this method.
                    if (bankResident.ToString() == "N" && tempPayMode == "GIRO")
                    {
                        // NETT_WAGE must be present and parse as a double. Exactly 5000 still
                        // takes the first value.
                        if (double.Parse(parameters["NETT_WAGE"].ToString()) <= 5000)
                        {
                            Results = "71030";
                        }
                        else
                        {
                            Results = "14300";
                        }
                    }
                }
            }
            // ALLIANCE EPF
            else if (selectedBankCodes == "ALLIANBZ")
            {
                if (selectedFormulaCode == "IC1")
                {
                    // Builds five pipe-separated fields with the id in one slot: new IC first, old
                    // IC second, beneficiary third, passport fourth, and the fifth always empty.
                    // For example, idType 3 with "A123" gives "|||A123|".
                    if (idType == 1) // New_ic
                    {
                        Results = results + "||||";
                    }
                    else if (idType == 2) // Old_ic
                    {
                        Results = "|" + results + "|||";
                    }
                    else if (idType == 3) // Passport_no
                    {
                        Results = "|||" + results + "|";
                    }
                    else if (idType == 4) // Beneficiary_no // For Not in List
                    {
                        Results = "||" + results + "||";
                    }
                    else
                    {
                        // Any other type, including 0 or 5, gives five empty fields.
                        Results = "||||";
                    }
                }
            }



            return Results;
        }


        /// <summary>
        /// Builds a date from day, month and year strings and then applies the enabled offsets. The
        /// order is always days, then months, then years.
        /// </summary>
        private DateTime ReturnDateTimeWithGivenDate(Boolean isAddDays, Boolean isAddMonths, Boolean isAddYear, string givenDays, string givenMonths, string givenYears, int addDays, int addMonths, int addYears)
        {
            DateTime tmpDate = new DateTime();
            // int.Parse throws on text that is not a number, and the constructor throws for an
            // impossible date such as day 31 in month 2.
            tmpDate = new DateTime(int.Parse(givenYears), int.Parse(givenMonths), int.Parse(givenDays));
            // The order matters. 2020-01-31 plus 1 day is Feb 1, and plus 1 month is then Mar 1.
            // Adding the month first would clamp to Feb 29 and then give Mar 1 only by chance.
            if (isAddDays)
            {
                tmpDate = tmpDate.AddDays(addDays);
            }
            if (isAddMonths)
            {
                tmpDate = tmpDate.AddMonths(addMonths);
            }
            if (isAddYear)
            {
                tmpDate = tmpDate.AddYears(addYears);
            }
            return tmpDate;
        }


        #region Update The Period for Medical Claim

        /// <summary>
        /// Finds the claim window for Cycle and LoginPeriod, then flags each matching approved
        /// medical claim of bank-paid employees for transfer into that period. A missing period
        /// record throws.
        /// </summary>
        public void UpdateClaimPaymentPeriod(ref IDbConnection DbConn, ref IDbTransaction dbTrans, Dictionary<string, object> param)
        {

            // All table wrappers take the caller's connection and transaction, so their reads and
            // updates run inside the caller's transaction.
            _PGRP_TRX PGTrx = new _PGRP_TRX(DbConn, dbTrans);
            _CODETABLE Ct = new _CODETABLE(DbConn, dbTrans);
            _MEDICAL PH = new _MEDICAL(DbConn, dbTrans);
            _EMPLOYEE EMP = new _EMPLOYEE(DbConn, dbTrans);

            string Cycle = param["Cycle"].ToString();
            string LoginPeriod = param["LoginPeriod"].ToString();

            string LastPaymentDate = "";


            string empno = "";
            DateTime termDate = new DateTime();
            DateTime endPay = new DateTime();
            DateTime midPay = new DateTime();

            DateTime nEndDate = new DateTime();
            DateTime nStartDate = new DateTime();


            DateTime startDatePayPeriodCycle = new DateTime();
            DateTime endDatePayPeriodCycle = new DateTime();

            #region Weekly Cycle

            // Cycles "1" to "5" are weekly. Any other value, including "M" and "S", takes the
            // monthly path.
            if (Cycle == "1" || Cycle == "2" || Cycle == "3" || Cycle == "4" || Cycle == "5")
            {
                #region Weekly Payment

                // empno is still empty here, so the log entry written before the throw has a blank
                // employee number.
                if (!PGTrx.LoadByKey("WEEKLY", LoginPeriod, Cycle))
                {
                    MESSAGELOG log = new MESSAGELOG(DbConn, dbTrans);
                    log.LogThis(" EMP_NO: " + empno, 0, "LEAVE.cs", LoginPeriod, Cycle, "SYSTEM-P_HTRX", "PROCESS");
                    log = null;
                    throw new Exception("Unable to locate: 'Weekly' period!");
                }

                startDatePayPeriodCycle = PGTrx.START_DATE;
                endDatePayPeriodCycle = PGTrx.END_DATE;

                // A start date in or before year 1900 counts as an unset weekly cycle.
                if (startDatePayPeriodCycle.Year > 1900)
                {


                }
                else
                {

                    throw new Exception("Unable to locate: 'Weekly' cycle!");
                }

                // For weekly cycles the claim window is this cycle's own start and end dates.
                nStartDate = startDatePayPeriodCycle;
                nEndDate = endDatePayPeriodCycle;






                #endregion
            }

            #endregion

            #region Monthly Cycle

            else
            {
                #region Monthly Payment
                // The EAPP record gives the start of the monthly claim window.
                if (!PGTrx.LoadByKey("EAPP", LoginPeriod))
                {
                    MESSAGELOG log = new MESSAGELOG(DbConn, dbTrans);
                    log.LogThis(" EMP_NO: " + empno, 0, "LEAVE.cs", LoginPeriod, Cycle, "SYSTEM-P_HTRX", "PROCESS");
                    log = null;
                    throw new Exception("Unable to locate Approval Period!  Paygroup : EAPP");
                }

                // Semi-monthly style cycles "M" and "S" use the mid date, and the rest use the end
                // date.
                if (Cycle == "M" || Cycle == "S")
                    endPay = PGTrx.MID_DATE;
                else
                    endPay = PGTrx.END_DATE;



                // The same PGTrx object is reused, so its rows are cleared before the ECLAIM
                // record is loaded.
                if (PGTrx.RowCount > 0)
                    PGTrx.ClearDataSet();


                // The ECLAIM record gives the end of the monthly claim window.
                if (!PGTrx.LoadByKey("ECLAIM", LoginPeriod))
                {
                    MESSAGELOG log = new MESSAGELOG(DbConn, dbTrans);
                    log.LogThis(" EMP_NO: " + empno, 0, "LEAVE.cs", LoginPeriod, Cycle, "SYSTEM-P_HTRX", "PROCESS");
                    log = null;
                    throw new Exception("Unable to locate: 'ECLAIM' period!");
                }

                if (Cycle == "M" || Cycle == "S")
                    midPay = PGTrx.MID_DATE;
                else
                    midPay = PGTrx.END_DATE;



                // The window runs from the EAPP date (nStartDate) to the ECLAIM date (nEndDate).
                nEndDate = midPay;
                nStartDate = endPay;
                #endregion
            }
            #endregion

            string XRExpr = string.Empty;
            string UserRestriction = string.Empty;
            string SalaryRestriction = string.Empty;
            string IsWageHides;

            // XQuery, UQuery, IsWageHides and WQuery must all be in param. Their text is added to
            // the SQL as it stands.
            XRExpr = param["XQuery"].ToString();
            UserRestriction = param["UQuery"].ToString();
            IsWageHides = param["IsWageHides"].ToString();
            SalaryRestriction = param["WQuery"].ToString();

            // With "Y", the condition requires an empty EMP_NO, and the base query requires a
            // non-empty one, so no employees are selected. "Q" excludes employees matching WQuery,
            // "N" drops the restriction, and any other value uses WQuery directly.
            if (IsWageHides == "Y")
                SalaryRestriction = " AND EMPLOYEE.EMP_NO = '' ";
            else if (IsWageHides == "Q")
                SalaryRestriction = " AND NOT (EMPLOYEE.EMP_NO <> '' " + SalaryRestriction + ") ";
            else if (IsWageHides == "N")
                SalaryRestriction = "";




            // LoginPeriod must be yyyyMM. For example, "202403" gives a start of 2024-03-01 and an
            // end of 2024-12-31.
            DateTime CompareEmpStartDate = DateTime.ParseExact(LoginPeriod + "01", "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
            DateTime CompareEmpEndDate = Convert.ToDateTime(LoginPeriod.Substring(0, 4) + "-12-31");


            // Keeps employees hired by the end of the period's year who were still paid on or
            // after the period start, or who have no last payment date.
            string sql2 = " AND EMPLOYEE.HIRED_DATE <= " + "'" + CompareEmpEndDate.ToString("yyyy-MM-dd") + "'" +
                          " AND (EMPLOYEE.LAST_PAYMENT_DATE >= '" + CompareEmpStartDate.ToString("yyyy-MM-dd") + "' OR EMPLOYEE.LAST_PAYMENT_DATE IS NULL OR EMPLOYEE.LAST_PAYMENT_DATE = '01/01/1900') " +
                          XRExpr + UserRestriction;

            // Only employees with a bank other than CASH or CHEQ are selected.
            string sql = "SELECT EMPLOYEE.EMP_NO,EMPLOYEE.TERMINATION_DATE FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO <> '' AND (ISNULL(BANK_ID,'') <>'' and BANK_ID <> 'CASH' and BANK_ID <> 'CHEQ') ";

            DataTable EmpList = new DataTable();
            // If the load fails, EmpList stays an empty table and no claims are touched.
            if (EMP.LoadCustomScript(sql, sql2, SalaryRestriction))
            {
                EmpList = EMP.GetDataSet.Tables[0];
            }

            bool exist = false;

            if (EmpList != null && EmpList.Rows.Count > 0)
            {
                for (int i = 0; i < EmpList.Rows.Count; i++)
                {
                    DataRow row = EmpList.Rows[i];

                    // An empty TERMINATION_DATE or "01/01/1900" becomes DateTime's default (year
                    // 1), which counts as not terminated.
                    termDate = string.IsNullOrEmpty(row["TERMINATION_DATE"].ToString().Trim()) ? new DateTime() : (row["TERMINATION_DATE"].ToString() == "01/01/1900" ? new DateTime() : Convert.ToDateTime(row["TERMINATION_DATE"]));

                    // For a terminated employee the window bounds become the current time. Only
                    // the monthly loads below read midPay and endPay, and the weekly path uses the
                    // cycle dates.
                    if (termDate.Year > 1900)
                    {
                        midPay = DateTime.Now;
                        endPay = DateTime.Now;
                    }
                    else
                    {
                        midPay = nEndDate;
                        endPay = nStartDate;
                    }

                    #region Claim Approval

                    empno = row["EMP_NO"].ToString().Trim();

                    // The claim wrapper is reused for every employee, so the previous employee's
                    // rows are cleared before the next load.
                    if (PH.RowCount > 0)
                        PH.ClearDataSet();



                    if (Cycle == "1" || Cycle == "2" || Cycle == "3" || Cycle == "4" || Cycle == "5")
                    {
                        // SolutionVersion "pro3" selects the loader variant without sub code, and
                        // any other value uses the standard weekly loader.
                        if (param["SolutionVersion"].ToString() == "pro3")
                        {
                            exist = PH.LoadByKeyClaimWithMedicalApprovedWeeklyWithOutSubCode(empno, LoginPeriod, Cycle, startDatePayPeriodCycle, endDatePayPeriodCycle);
                        }
                        else
                        {
                            exist = PH.LoadByKeyClaimWithMedicalApprovedWeekly(empno, LoginPeriod, Cycle, startDatePayPeriodCycle, endDatePayPeriodCycle);
                        }
                        if (exist)
                        {
                            // Update the details to take in the payroll
                            if (PH.RowCount > 0)
                                PH.Rewind();

                            // Walks the loaded claims from the first row. Every path through the
                            // body calls MoveNext, so each row is visited once.
                            for (int i1 = 0; i1 < PH.RowCount; i1++)
                            {
                                Dictionary<string, object> ColNval;
                                Dictionary<string, object> searchVal = new Dictionary<string, object>();
                                Dictionary<string, object> updateVal = new Dictionary<string, object>();
                                Dictionary<string, object> param1 = new Dictionary<string, object>();

                                string Statement = string.Empty;
                                // Claims already tied to another allowance or deduction code are
                                // left alone. Rows already on $CLMGIRO are updated again and take
                                // the current period and cycle.
                                if (PH.ALLW_DED_CODE.Trim() != "" && PH.ALLW_DED_CODE.Trim() != "$CLMGIRO")
                                {
                                    // The cursor must move before continue, or the following
                                    // iterations would look at the same row again.
                                    PH.MoveNext();
                                    continue;
                                }

                                searchVal.Clear();
                                searchVal.Add("ID", PH.ID);


                                updateVal.Clear();
                                // Marks the claim for payroll transfer in LoginPeriod under the
                                // $CLMGIRO code and the current cycle.
                                updateVal.Add("TRANSFER_TO_PAYROLL", 1);
                                updateVal.Add("PERIOD_TO_TRANSFER", LoginPeriod);//14/02/2020

                                updateVal.Add("ALLW_DED_CODE", "$CLMGIRO");//21/02/2020
                                updateVal.Add("CYCLE", Cycle);//08/03/2020



                                Statement = PH.PrepareUpdateStatement("MEDICAL", updateVal, searchVal);

                                // ID joins updateVal only after PrepareUpdateStatement has used
                                // the dictionary. The statement is built from the four columns,
                                // while the execution values also carry the ID for the search
                                // condition.
                                updateVal.Add("ID", PH.ID);

                                PH.ExecutePreparedStatement(Statement, updateVal);

                                PH.MoveNext();

                            }
                        }
                    }
                    else
                    {

                        // Monthly claims are loaded with endPay as the window start and midPay as
                        // its end, which is the EAPP to ECLAIM range or the current time for
                        // terminated employees.
                        if (param["SolutionVersion"].ToString() == "pro3")
                        {
                            exist = PH.LoadByKeyClaimWithMedicalApprovedWithOutSubCode(empno, LoginPeriod, Cycle, endPay, midPay);

                        }
                        else
                        {
                            exist = PH.LoadByKeyClaimWithMedicalApproved(empno, LoginPeriod, Cycle, endPay, midPay);

                        }

                        if (exist)
                        {
                            // Update the details to take in the payroll
                            if (PH.RowCount > 0)
                                PH.Rewind();

                            for (int i1 = 0; i1 < PH.RowCount; i1++)
                            {
                                Dictionary<string, object> ColNval;
                                Dictionary<string, object> searchVal = new Dictionary<string, object>();
                                Dictionary<string, object> updateVal = new Dictionary<string, object>();
                                Dictionary<string, object> param1 = new Dictionary<string, object>();

                                string Statement = string.Empty;
                                // The same skip and update rules as the weekly loop apply, so both
                                // cycle kinds leave claims in the same state.
                                if (PH.ALLW_DED_CODE.Trim() != "" && PH.ALLW_DED_CODE.Trim() != "$CLMGIRO")
                                {
                                    PH.MoveNext();
                                    continue;
                                }

                                searchVal.Clear();
                                searchVal.Add("ID", PH.ID);


                                updateVal.Clear();
                                updateVal.Add("TRANSFER_TO_PAYROLL", 1);
                                updateVal.Add("PERIOD_TO_TRANSFER", LoginPeriod);//14/02/2020
                                updateVal.Add("ALLW_DED_CODE", "$CLMGIRO");//21/02/2020
                                updateVal.Add("CYCLE", Cycle);//08/03/2020

                                Statement = PH.PrepareUpdateStatement("MEDICAL", updateVal, searchVal);

                                updateVal.Add("ID", PH.ID);

                                PH.ExecutePreparedStatement(Statement, updateVal);

                                PH.MoveNext();

                            }
                        }
                    }
                    #endregion


                }
            }


        }

        #endregion
    }
}
