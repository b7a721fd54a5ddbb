/*
 * Builds the lines of a fixed-width text return from layout rows in table OUTDSKCPF_D with code
 * CPFRT: header fields (FieldType H00–H99), per-employee detail fields (D00–D99) and summary
 * fields (S00–S99), each row giving a formula code and a column range whose width is Col_To −
 * Col_From + 1. Lines are appended to the shared string FileWriterProcess; ctInit counts lines
 * already written so a CRLF goes before every line but the first, and totRec counts records for
 * the TCNT trailer field. GenCPFreturnHeader must run first because it calls GetIsNewFileType,
 * which sets isNewFileType, and that flag decides the 15-character account width, the
 * 150-character line padding and whether detail and summary lines are written at all.
 * GenCPFreturnSumDetail resets the totals with InitVar, recomputes them with CountSumProcess and
 * CountSumDetailTotal, then emits summary lines through processLine. Fields that none of the
 * specific branches handle are rendered by getStrDiskFormula.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll;

namespace Lorrerex.eSolution.ePayroll.Adapter
{
    public partial class csWebCPFReturn
    {
        /// <summary>
        /// Builds one summary line for advice code AdViceCode ("01" to "11") by walking the S-type
        /// layout rows in FieldType order and concatenating each field. SAMT fields take an amount
        /// from the totals CountSumProcess filled, DCNT fields take a head count, ADV writes the
        /// code itself, and every other code goes to getStrDiskFormula. The line reaches
        /// FileWriterProcess only if incLine ends true and isNewFileType is set.
        /// </summary>
        protected void processLine(string AdViceCode)
        {
            var incLine = false;
            var cToken3 = new DbToken();
            cToken3 = csReportFlex.GetDataConnToken();
            DataTable dtFormula = new DataTable();
            // Ordering by FieldType fixes the left-to-right order of the fields in the line,
            // because fields are simply appended one after another.
            string sqlFormula = "Select distinct Code, FieldType, Formula_Code, Col_From, Col_To, [Desc] as Descript, Value as ValueData, Format as FormatData, TRIMFUNCTION, Delimiter  from OUTDSKCPF_D Where CODE='CPFRT' and FieldType between 'S00' and 'S99' order by FieldType ";
            dtFormula = csReportFlex.FillDataSetForReport(cToken3, sqlFormula, "OUTDSKCPF_D");
            var sLine = "";
            var codefrm = "";
            
            FieldSizeValue = 0;
            foreach (DataRow dtr in dtFormula.Rows)
            {
                // tmpNo is cleared for every field, so an advice code that matches no branch below
                // writes zeros rather than the previous field's value.
                tmpNo = 0;
                // The width includes both end columns. For example, Col_From 5 and Col_To 16 gives
                // 16 − 5 + 1 = 12 characters.
                FieldSizeValue = Convert.ToInt32(dtr["Col_To"].ToString().TrimEnd()) - Convert.ToInt32(dtr["Col_From"].ToString().TrimEnd()) + 1;
                codefrm = dtr["formula_code"].ToString().TrimEnd();
                // Amounts are written as whole cents. The absolute value is multiplied by 100 and
                // the fraction is dropped.
                if (codefrm == "SAMT") //Amount
                {
                    if (AdViceCode == "01")        //CPF Mth        
                    {
                        // For example, totCPF −1234.567 becomes 1234.567 × 100 = 123456.7, which
                        // truncates to 123456 and is zero-padded to "000000123456" for a
                        // 12-character field.
                        tmpNo = Math.Truncate(Math.Abs(totCPF) * 100);
                    }
                    else if (AdViceCode == "02")        //( Mosque )
                    {
                        tmpNo = Math.Truncate(Math.Abs(totMBMF) * 100);
                    }
                    else if (AdViceCode == "03")        //( Hindu  )
                    {
                        tmpNo = Math.Truncate(Math.Abs(totSinda) * 100);
                    }
                    else if (AdViceCode == "04")         //( CDAC   )
                    {
                        tmpNo = Math.Truncate(Math.Abs(totCdac) * 100);
                    }
                    else if (AdViceCode == "05")      //ECF
                    {
                        tmpNo = Math.Truncate(Math.Abs(totECF) * 100);
                    }
                    else if (AdViceCode == "06") //total amount paid
                    {
                        // Code "06" takes tot as it stands, without Math.Abs, unlike the other
                        // amounts.
                        tmpNo = Math.Truncate(tot * 100);
                    }
                    else if (AdViceCode == "07") // Interest CPF
                    {
                        tmpNo = Math.Truncate(Math.Abs(totCPFp) * 100);
                    }
                    else if (AdViceCode == "08") // FWL
                    {
                        // When isExcludeFWL is set, the amount is zero, so incLine becomes false
                        // and the "08" line is dropped. Otherwise the additional FWL value is
                        // added in cents, each part truncated on its own.
                        if (isExcludeFWL)
                        {
                            tmpNo = 0;
                        }
                        else
                        {
                            tmpNo = Math.Truncate(Math.Abs(totFWL) * 100) +
                                           Math.Truncate(
                                               Convert.ToDecimal(sWebNumAddFWLValue) * 100);
                        }
                    }
                    else if (AdViceCode == "09") // F.W.L.Interest
                    {
                        tmpNo = Math.Truncate(Math.Abs(totFWLp) * 100);
                    }
                    
                    else if (AdViceCode == "10") // S.D.L Company Contribution
                    {
                        tmpNo = Math.Truncate(Math.Abs(totCC) * 100);
                    }
                    else if (AdViceCode == "11")    // SDF
                    {
                        // Convert.ToInt32 rounds the decimal to a whole number (midpoints go to
                        // even) before scaling. So 12.5 gives 12 → 1200, and 12.6 gives 13 → 1300.
                        tmpNo = Math.Truncate(Convert.ToDecimal(Convert.ToInt32(Math.Abs(totSDF)) * 100));
                    }

                    // Line "01" is always written. Every other code is written only when its
                    // amount is non-zero. Because incLine is set only in the SAMT branch, the last
                    // SAMT field in the layout decides, and a layout with no SAMT field writes
                    // nothing.
                    if (AdViceCode == "01")
                    {
                        incLine = true;
                    }
                    else
                    {
                        incLine = tmpNo != 0;
                    }

                    // Left zero-padding right-justifies the number. A value longer than the field
                    // is not truncated here, so the line grows.
                    sLine = sLine + Convert.ToString(tmpNo).PadLeft(FieldSizeValue, Convert.ToChar("0"));
                }

                else if (codefrm == "DCNT") //Actual Count
                {
                    // Only codes 02, 03, 04, 05 and 10 have counts. All other codes write zeros.
                    if (AdViceCode == "02")      //( Mosque )           
                    {
                        tmpNo = noMBMF;
                    }
                    else if (AdViceCode == "03")     //( Hindu  )           
                    {
                        tmpNo = noSinda;
                    }
                    else if (AdViceCode == "04")       //( CDAC   )           
                    {
                        tmpNo = noCdac;
                    }
                    else if (AdViceCode == "05")     //( EUCF   )           
                    {
                        tmpNo = noECF;
                    }
                    else if (AdViceCode == "10") //Total No. Pay Rec.          
                    {
                        tmpNo = noCC;
                    }
                    else
                    {
                        tmpNo = 0;
                    }

                    sLine = sLine + Convert.ToString(tmpNo).PadLeft(FieldSizeValue, Convert.ToChar("0"));
                }
                else if (codefrm == "ADV")
                {
                    // The advice code is appended with no padding, so the layout's ADV field is
                    // assumed to be two columns wide.
                    sLine = sLine + AdViceCode;
                }
                else
                {
                    sLine = sLine + getStrDiskFormula(dtr, dtr, isNewFileType, ref CPF_TYPE);
                }
            }

            // Summary lines are emitted only for the new file type. For the old type, processLine
            // builds the line and discards it.
            if (incLine)
            {
                if (isNewFileType)
                {
                    sLine = sLine.PadRight(150, Convert.ToChar(" "));
                    // ctInit counts every line written so far by header, detail and summary, so
                    // the separator goes before the line rather than after it and the file never
                    // starts or ends with a blank line.
                    if (ctInit > 0)
                    {
                        FileWriterProcess = FileWriterProcess + "\r\n";
                    }
                    ctInit = ctInit + 1;
                    FileWriterProcess = FileWriterProcess + sLine;
                    totRec = totRec + 1;
                }
            }
        }

        /// <summary>
        /// Totals are rebuilt from scratch (InitVar, then CountSumProcess) before the summary lines
        /// are written in the fixed order 01 through 11. CountSumProcess also sets totAmtPaid,
        /// which any F-type TAMT field rendered afterwards reads.
        /// </summary>
        protected void GenCPFreturnSumDetail()
        {
            InitVar();
            CountSumProcess();
            processLine("01");
            processLine("02");
            processLine("03");
            processLine("04");
            processLine("05");
            processLine("06");
            processLine("07");
            processLine("08");
            processLine("09");
            processLine("10");
            processLine("11");
        }

        /// <summary>
        /// Clears every running total and head count that CountSumDetailTotal adds to. The interest
        /// totals are seeded from the user-entered values instead of zero, so they pass straight
        /// into the "07" and "09" summary amounts and into totAmtPaid.
        /// </summary>
        protected void InitVar()
        {
            totCPF = 0;
            // Math.Round uses banker's rounding to two places, so an entered 12.345 becomes 12.34
            // and 12.355 becomes 12.36.
            totCPFp = Math.Round(Convert.ToDecimal(sWebNumInterestCPFContValue),2);
            totFWL = 0;
            totFWLp = Math.Round(Convert.ToDecimal(sWebNumInterestFWLValue),2);
            AdditionFWL = Math.Round(Convert.ToDecimal(sWebNumAddFWLValue),2);
            totSDF = 0;
            totMBMF = 0;
            totSinda = 0;
            totCdac = 0;
            totECF = 0;
            totCC = 0;
            noMBMF = 0;
            noSinda = 0;
            noCdac = 0;
            noECF = 0;
            noCC = 0;
            // nFactor scales COMC amounts in CountSumDetailTotal. When it is zero, those amounts
            // are not added.
            nFactor = Convert.ToDecimal(sWebNumCommFactorValue);
        }
        /// <summary>
        /// Normalises a fund account number. With ExcludeS true, it strips a leading S or T. With
        /// ExcludeS false, it prefixes S unless the number already starts with S or T. In both
        /// modes an account starting with A or B and ending in "-" has the dash replaced by "Z",
        /// and then the first "." is removed. For example, with ExcludeS true, "SA12.34-" →
        /// "A12.34-" → "A12.34Z" → "A1234Z". With ExcludeS false, "B99-" → "B99Z" → "SB99Z". Empty
        /// input returns "".
        /// </summary>
        protected string GetCPFACT(string FundAct, bool ExcludeS)
        {
            string S4 = "";
            int ctr = 0;
            if (ExcludeS)
            {
                //Remove first character 'S'  or 'T' from Fund Account 
                if (FundAct != "")
                {
                    // Only the first character is checked, so a number like "SS1" loses just one
                    // S.
                    if (FundAct.Substring(0, 1) == "S" || FundAct.Substring(0, 1) == "T")
                    {
                        FundAct = FundAct.Substring(1, FundAct.Length - 1);
                    }
                }
                // This guard controls the dash check inside the region below. It stops Substring
                // from running on a string that became empty, for example when the input was just
                // "S".
                if (FundAct != "")

                #region include CPF ACCts ( A, B, Z )

                if (FundAct.Substring(FundAct.Length - 1, 1) == "-")
                {
                    // Only the trailing dash is replaced, and only for numbers starting with A or
                    // B. Other numbers ending in "-" keep it.
                    if (FundAct.Substring(0, 1) == "A" || FundAct.Substring(0, 1) == "B")
                        FundAct = FundAct.Substring(0, FundAct.Length - 1) + "Z";
                }

                #endregion
            }
            else
            {
                //Add first character 'S' for ZSV Fund Account
                if (FundAct != "")
                {
                    // A number that already carries an S or T prefix is left completely untouched
                    // here, including its trailing dash.
                    if (!(FundAct.Substring(0, 1) == "S"))
                    {
                        if (!(FundAct.Substring(0, 1) == "T"))
                        {
                            #region include CPF ACCts ( A, B, Z )

                            if (FundAct.Substring(FundAct.Length - 1, 1) == "-")
                            {
                                if (FundAct.Substring(0, 1) == "A" || FundAct.Substring(0, 1) == "B")
                                    FundAct = FundAct.Substring(0, FundAct.Length - 1) + "Z";
                            }
                            #endregion
                            FundAct = "S" + FundAct;
                        }
                    }
                }
            }
            //Remove Fundontribution Separator

            ctr = FundAct.IndexOf(".");
            // ctr > 0 skips both "no dot" (−1) and a dot in the first position, which is kept.
            // Only the first dot is removed. For example, "A1.2.3" becomes "A12.3".
            if (ctr > 0)
            {
                S4 = FundAct.Substring(0, ctr) + FundAct.Substring(ctr + 1);
            }
            else
            {
                S4 = FundAct;
            }
            return S4;

        }
        /// <summary>
        /// Renders one generic layout field as text. The first pass handles SPC, FIX, EMP, YMTH,
        /// YMD and MTH regardless of field type, trims or left-pads the result to FieldSize, and
        /// returns it when the code was marked filled. Any other code falls through to a second
        /// pass chosen by the first letter of FIELDTYPE (H, S, D or F). dtEmpRow supplies employee
        /// data for D-type fields. Callers pass the layout row itself when no employee row exists.
        /// </summary>
        protected string getStrDiskFormula(DataRow dtTempRow, DataRow dtEmpRow, bool isNewFileType, ref string CPF_TYPE)
        {
            DataTable dsTemp = new DataTable();
            // The selected period string from the session is what a YMTH field writes verbatim.
            string currDate = (string)System.Web.HttpContext.Current.Session["period_selection"];

            // All three account variables start as saccno, so every EMP branch below emits saccno.
            // The new file type keeps it as is, and the old type trims trailing spaces.
            string AcNo_pcNew = saccno;
            string AcNo_pcOld = saccno;
            string AcNoV_pcOld = saccno;

            decimal FieldSize = 0;
            // For the new file type, the EMP field is forced to 15 characters whatever its column
            // range says, matching the 15-character account that GetIsNewFileType tests for.
            FieldSize = Convert.ToDecimal(dtTempRow["Col_To"]) - Convert.ToDecimal(dtTempRow["Col_From"]) + 1;
            if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "EMP" && isNewFileType)
            {
                FieldSize = 15;
            }
            string tStr1 = "";
            string tStr2 = "";
            bool isFilled = false;
            isFilled = false;
            // SPC yields a blank field of the column width.
            if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "SPC")
            {
                tStr1 = tStr1.PadRight(Convert.ToInt32(Convert.ToDecimal(dtTempRow["Col_To"]) - Convert.ToDecimal(dtTempRow["Col_From"]) + 1), Convert.ToChar(" "));
                isFilled = true;
            }
            else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "FIX")
            {
                // FIX writes the layout's Value column, cut or right-padded with spaces to the
                // width. Because the result then already equals FieldSize, the left-padding step
                // below leaves it alone.
                tStr1 = dtTempRow["ValueData"].ToString().TrimEnd();
                if (tStr1.Length > FieldSize)
                {
                    tStr1 = tStr1.Substring(0, Convert.ToInt32(FieldSize));
                }
                else if (tStr1.Length < FieldSize)
                {
                    tStr1 = tStr1.PadRight(Convert.ToInt32(FieldSize), Convert.ToChar(" "));
                }
                isFilled = true;
            }
            else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "EMP")
            {
                // CPF_TYPE values "VOL" and "MSO" are checked here but resolve to the same saccno
                // as any other type, since both locals hold it.
                if (isNewFileType)
                {
                    FieldSize = 15;
                    if (CPF_TYPE == "VOL")
                    {
                        tStr1 = AcNo_pcNew; //"VOL";
                    }
                    else if (CPF_TYPE == "MSO")
                    {
                        tStr1 = AcNo_pcOld;//"MSO";
                    }
                    else
                    {
                        tStr1 = AcNo_pcNew; //"NOR";
                    }
                    isFilled = true;
                }
                else
                {

                    if (CPF_TYPE == "VOL")
                    {
                        tStr1 = AcNo_pcNew.ToString().TrimEnd();
                    }
                    else if (CPF_TYPE == "MSO")
                    {
                        tStr1 = AcNo_pcNew.ToString().TrimEnd();
                    }
                    else
                    {
                        if (AcNo_pcOld != "")
                        {
                            tStr1 = AcNo_pcOld.ToString().TrimEnd();
                        }
                        else
                        {
                            tStr1 = "";
                        }
                    }
                    isFilled = true;
                }

            }
            else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "YMTH")
            {
                // YMTH copies the session period unchanged. The step after this block cuts or
                // left-pads it to the field width.
                tStr1 = currDate;
                isFilled = true;
            }
            else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "YMD")
            {
                // YMD writes today's date as the year followed by a two-digit month and a
                // two-digit day. It does not set isFilled, so the value continues into the
                // FIELDTYPE pass below instead of being returned here.
                DateTime currDate1;
                currDate1 = System.DateTime.Now;
                tStr1 = Convert.ToString(currDate1.Year);
                if (currDate1.Month < 10)
                {
                    tStr1 = tStr1 + "0" + Convert.ToString(currDate1.Month);
                }
                else
                {
                    tStr1 = tStr1 + Convert.ToString(currDate1.Month);
                }
                if (currDate1.Day < 10)
                {
                    tStr1 = tStr1 + "0" + Convert.ToString(currDate1.Day);
                }
                else
                {
                    tStr1 = tStr1 + Convert.ToString(currDate1.Day);
                }
            }
            else if (dtTempRow["Formula_Code"].ToString().TrimEnd() == "MTH")
            {
                // MTH writes ACode unchanged, subject to the same width step.
                tStr1 = ACode;
                isFilled = true;
            }


            // Values longer than the field are cut from the right, and shorter ones are
            // right-justified with spaces. An empty tStr1 therefore becomes a blank field, and
            // that blank tStr2 is what an unmatched code returns when the type pass below does not
            // overwrite it.
            if (tStr1.Length > FieldSize)
            {
                tStr2 = tStr1.Substring(0, Convert.ToInt32(FieldSize));
            }
            else if (tStr1.Length <= FieldSize)
            {
                tStr2 = tStr1.PadLeft(Convert.ToInt32(FieldSize), Convert.ToChar(" "));
            }
            else
            {
                tStr2 = tStr1;
            }
            // Codes handled in the first pass return here. The type pass below sees only YMD and
            // codes not listed above.
            if (isFilled)
            {
                return tStr2;
            }
            else
            {
                string TPE, FCom;
                TPE = dtTempRow["FIELDTYPE"].ToString().TrimEnd();
                FCom = dtTempRow["Formula_Code"].ToString().TrimEnd();
                // The first letter of FIELDTYPE decides the rendering rules, matching the H/S/D/F
                // prefixes that the callers use to select layout rows.
                TPE = TPE.Substring(0, 1);
                if (TPE == "H")
                {
                    // RSV and ADV header fields become all spaces of the column width.
                    if (FCom == "RSV")
                    {
                        tStr1 = tStr1.PadRight(Convert.ToInt32(dtTempRow["COL_TO"]) - Convert.ToInt32(dtTempRow["COL_FROM"]) + 1, Convert.ToChar(" "));
                    }
                    else if (FCom == "ADV")
                    {
                        tStr1 = tStr1.PadRight(Convert.ToInt32(dtTempRow["COL_TO"]) - Convert.ToInt32(dtTempRow["COL_FROM"]) + 1, Convert.ToChar(" "));
                    }

                    // TIM writes the current time as HHmmss with each part zero-padded, so 9:05:07
                    // gives "090507".
                    if (FCom == "TIM")
                    {
                        DateTime currDate1;
                        currDate1 = System.DateTime.Now;
                        if (currDate1.Hour < 10)
                        {
                            tStr1 = "0" + Convert.ToString(currDate1.Hour);
                        }
                        else
                        {
                            tStr1 = Convert.ToString(currDate1.Hour);
                        }
                        if (currDate1.Minute < 10)
                        {
                            tStr1 = tStr1 + "0" + Convert.ToString(currDate1.Minute);
                        }
                        else
                        {
                            tStr1 = tStr1 + Convert.ToString(currDate1.Minute);
                        }
                        if (currDate1.Second < 10)
                        {
                            tStr1 = tStr1 + "0" + Convert.ToString(currDate1.Second);
                        }
                        else
                        {
                            tStr1 = tStr1 + Convert.ToString(currDate1.Second);
                        }
                    }
                    // As in the first pass, header values are cut to the width or right-justified
                    // with spaces.
                    if (tStr1.Length > FieldSize)
                    {
                        tStr2 = tStr1.Substring(0, Convert.ToInt32(FieldSize));
                    }
                    else if (tStr1.Length <= FieldSize)
                    {
                        tStr2 = tStr1.PadLeft(Convert.ToInt32(FieldSize), Convert.ToChar(" "));
                    }
                    else
                    {
                        tStr2 = tStr1;
                    }
                }
                else if (TPE == "S")
                {
                    // An S-type field returns tStr1 only when it holds something. Otherwise the
                    // blank field built above is kept.
                    if (tStr1 != "")
                    {
                        tStr2 = tStr1;
                    }

                }
                else if (TPE == "D")
                {
                    string fundAcNo;
                    // Any D-type field reaching this point reads FUND_AC_NO first, so the row
                    // passed as dtEmpRow must have that column even for NAM.
                    fundAcNo = dtEmpRow["FUND_AC_NO"].ToString().TrimEnd();
                    tmpNo = 0;
                    if (FCom == "NAM")
                    {
                        tStr1 = dtEmpRow["EMP_NAME"].ToString().TrimEnd();
                    }
                    else if (FCom == "IC-ID")
                    {
                        // IC-ID writes "T" when the fund account starts with T and "S" otherwise,
                        // including when the account is empty.
                        if (fundAcNo != "")
                        {
                            if (dtEmpRow["FUND_AC_NO"].ToString().TrimEnd().Substring(0, 1) == "T")
                            {
                                tStr1 = "T";
                            }
                            else
                            {
                                tStr1 = "S";
                            }
                        }
                        else
                        {
                            tStr1 = "S";
                        }
                    }
                    else if (FCom == "EMPE2")
                    {
                        // EMPE2 keeps or adds the S prefix, and EMPE strips it, both through
                        // GetCPFACT.
                        tStr1 = GetCPFACT(dtEmpRow["FUND_AC_NO"].ToString().TrimEnd(), false);
                    }
                    else if (FCom == "EMPE")
                    {
                        tStr1 = GetCPFACT(dtEmpRow["FUND_AC_NO"].ToString().TrimEnd(), true);
                    }
                    // D-type values are only cut to the width, not padded. GenCPFReturnDetail
                    // right-pads them with spaces afterwards.
                    if (tStr1.Length > FieldSize)
                    {
                        tStr2 = tStr1.Substring(0, Convert.ToInt32(FieldSize));
                    }
                    else
                    {
                        tStr2 = tStr1;
                    }
                }
                else if (TPE == "F")
                {
                    // TCNT writes the record count so far, which includes the header and every
                    // line already written, zero-padded to the width.
                    if (FCom == "TCNT")
                    {
                        tStr1 = Convert.ToString(totRec).PadLeft(Convert.ToInt32(FieldSize), Convert.ToChar("0"));
                    }
                    else if (FCom == "TAMT")
                    {
                        // TAMT writes totAmtPaid in whole cents. For example, 5432.109 becomes
                        // 543210, zero-padded.
                        tStr1 = Convert.ToString(Math.Truncate(totAmtPaid * 100)).PadLeft(Convert.ToInt32(FieldSize), Convert.ToChar("0"));
                    }

                    // Values already padded to exactly FieldSize take the last branch. Over-long
                    // values are cut from the right.
                    if (tStr1.Length > FieldSize)
                    {
                        tStr2 = tStr1.Substring(0, Convert.ToInt32(FieldSize));
                    }
                    else if (tStr1.Length < FieldSize)
                    {
                        tStr2 = tStr1.PadLeft(Convert.ToInt32(FieldSize), Convert.ToChar(" "));
                    }
                    else
                    {
                        if (tStr1 != "")
                        {
                            tStr2 = tStr1;
                        }
                    }
                }
                return tStr2;
            }
        }

        /// <summary>
        /// Chooses the file format from the account number: a 15-character saccno selects the new
        /// type, and any other non-empty length selects the old type. An empty saccno leaves
        /// isNewFileType at whatever it held before. The value is stored in the field as well as
        /// returned.
        /// </summary>
        protected bool GetIsNewFileType()
        {
            DataTable dsTemp = new DataTable();
            var currPeriod = ((string)System.Web.HttpContext.Current.Session["period_selection"]).Substring(1, 4);

            if (saccno != "")
            {
                if (saccno.Length == 15)
                {
                    isNewFileType = true;
                }
                else
                {
                    isNewFileType = false;
                }

            }
            return isNewFileType;
        }
        /// <summary>
        /// Writes the single header line from the H-type layout rows. It resets totRec to 0 before
        /// writing and sets isNewFileType through GetIsNewFileType, so it has to precede the detail
        /// and summary generation that depend on both.
        /// </summary>
        protected void GenCPFreturnHeader()
        {
            DbToken cToken2 = new DbToken();
            cToken2 = csReportFlex.GetDataConnToken();

            totRec = 0;
            DataTable dtFormula = new DataTable();
            // The return value is ignored. The call matters because it sets the isNewFileType
            // field used just below.
            GetIsNewFileType();
            string sqlFormula = "Select distinct Code, FieldType, Formula_Code, Col_From, Col_To, [Desc] as Descript, Value as ValueData, Format as FormatData, TRIMFUNCTION, Delimiter  from OUTDSKCPF_D Where CODE='CPFRT' and FieldType between 'H00' and 'H99' order by FieldType ";
            dtFormula = csReportFlex.FillDataSetForReport(cToken2, sqlFormula, "OUTDSKCPF_D");

            var sLine = "";
            var ch = Convert.ToChar(" ");

            foreach (DataRow dtr in dtFormula.Rows)
            {
                // The first layout row stands in for the employee row, which only matters for
                // D-type fields and does not occur in the H00–H99 selection. An empty layout never
                // evaluates Rows[0] because the loop body does not run.
                sLine = sLine + getStrDiskFormula(dtr, dtFormula.Rows[0], isNewFileType, ref CPF_TYPE);
            }
            // Only the new file type pads the header to 150 characters, but the header is written
            // for both types, unlike the detail and summary lines.
            if (isNewFileType)
            {
                ch = Convert.ToChar(" ");
                sLine = sLine.PadRight(150, Convert.ToChar(" "));

            }
            // The header normally comes first, with ctInit at 0, so no separator precedes it.
            // totRec becomes 1, which TCNT later counts.
            if (ctInit > 0)
            {
                FileWriterProcess = FileWriterProcess + "\r\n";
            }
            ctInit = ctInit + 1;
            FileWriterProcess = FileWriterProcess + sLine;
            totRec = totRec + 1;

        }

        /// <summary>
        /// Accumulates the summary totals in two passes. The first pass goes over employee
        /// transaction rows, which give CPF, FWL and SDF amounts. The second goes over allowance
        /// rows, which give MOSQ, SINDA, CDAC, EUCF and COMC amounts and head counts, and may set
        /// Include to false for an employee so their allowance is summed but not counted. It then
        /// derives totAmtPaid from all the totals.
        /// </summary>
        protected void CountSumProcess()
        {
            string currDate = (string)System.Web.HttpContext.Current.Session["period_selection"];
            DataTable dtEmpTrxMain = new DataTable();
            DataTable dsTemp = new DataTable();

            DbToken cToken2 = new DbToken();
            cToken2 = csReportFlex.GetDataConnToken();

            // Each employee transaction row is summed through the "EmpQuery" branch of
            // CountSumDetailTotal.
            dtEmpTrxMain = OpenTableRptWebCPFReturnTRX(cToken2, "EMPTRX");

            #region Total
            string pttipe = "EmpQuery";
            foreach (DataRow row in dtEmpTrxMain.Rows)
            {
                CountSumDetailTotal(pttipe, row);
            }

            #endregion

            DataTable dtEmpTrxAlw;
            dtEmpTrxAlw = new DataTable();
            // Each allowance row gets its own per-employee check below before it is summed.
            dtEmpTrxAlw = OpenTableRptWebCPFReturnAlw(cToken2);

            #region Total
            pttipe = "EmpAlwQuery";
            string sqlEmpfundaccno = "";
            foreach (DataRow dtempalw in dtEmpTrxAlw.Rows)
            {
                // Include is set to true again for each allowance row. Once a fund row below sets
                // it to false, it stays false for the rest of that row's checks.
                Include = true;
                DataTable dtempfundaccno = new DataTable();

                sqlEmpfundaccno = GetSQLQueryEmp();
                string strqstring1 = "";
                dtempfundaccno = OpenTableRptWebCPFReturn1(cToken2, saccno, "EMPTRX", sWebNumAddFWLValue, sWebNumCommFactorValue, sWebNumInterestFWLValue, sWebNumInterestCPFContValue);
                // The period placeholder is replaced by the first six characters of the selected
                // period plus an employee filter. Single quotes in values are doubled so that they
                // stay inside the quoted SQL literals.
                strqstring1 = "'" + currDate.Substring(0, 6) + "' and AA.EMP_NO='" + dtempalw["EMPCODE"].ToString().TrimEnd().Replace("'", "''") + "'  ";
                sqlEmpfundaccno = sqlEmpfundaccno.Replace("$LOGON_PERIOD$", strqstring1);
                sqlEmpfundaccno = sqlEmpfundaccno.Replace("$ACCNO$", "'" + (saccno ?? "").Replace("'", "''") + "'");
                sqlEmpfundaccno = sqlEmpfundaccno.Replace("$PROFCODE$", " ");
                sqlEmpfundaccno = sqlEmpfundaccno.Replace("$QueryString$", " ");

                decimal nAddFwl = Convert.ToDecimal(sWebNumAddFWLValue);
                dtempfundaccno = csReportFlex.FillDataSetForReport(cToken2, sqlEmpfundaccno, "EMPFUNDACNO");
                foreach (DataRow row in dtempfundaccno.Rows)
                {
                    // Fund rows with no account number are skipped and cannot change Include.
                    if (row["FUND_AC_NO"].ToString().TrimEnd() != "")
                    {
                        // The lookup uses TOP 1, so at most one class/category pair is read. If no
                        // row matches, both stay empty.
                        sqlEmpfundaccno = "Select top 1 RTRIM([Class]) as ClassID, [Category] as CatID from FW_LEVY where [Class]='" + row["FUND_LEVY"].ToString().TrimEnd().Replace("'", "''") + "' ";
                        DataTable dssEmpLevy = new DataTable();
                        string ClassSName = "";
                        string CatSName = "";
                        dssEmpLevy = csReportFlex.FillDataSetForReport(cToken2, sqlEmpfundaccno, "EMPLEVY");
                        foreach (DataRow rows in dssEmpLevy.Rows)
                        {
                            ClassSName = rows["ClassID"].ToString().TrimEnd();
                            CatSName = rows["CatID"].ToString().TrimEnd();
                        }
                        // An employee is left out of the head counts when their fund row shows
                        // zero Total_CPF and zero CPF_WAGE, the levy class matches the allowance
                        // row's FUND_LEVY, and the levy category is NON or FWL.
                        if (Convert.ToDecimal(row["Total_CPF"]) == 0 && ClassSName == dtempalw["FUND_LEVY"].ToString().TrimEnd())
                        {
                            if ((CatSName == "NON" || CatSName == "FWL") && Convert.ToDecimal(row["CPF_WAGE"]) == 0)
                            {
                                Include = false;
                            }
                        }
                    }
                }

                pttipe = "EmpAlwQuery";
                CountSumDetailTotal(pttipe, dtempalw);
            }
            #endregion

            #region Amount paid
            // totCPF is added as signed, while every other component is added as an absolute
            // value. Excluding FWL also leaves out the additional FWL amount.
            if (isExcludeFWL)
            {
                // totSDF is rounded to a whole number before it is added, matching the
                // whole-number SDF amount on summary line "11". For example, 12.60 adds 13.
                totAmtPaid = totCPF + Math.Abs(totMBMF) + Math.Abs(totCdac) + Math.Abs(totSinda) + Math.Abs(totCC) + Math.Abs(totECF) + Math.Abs(totCPFp) + Math.Abs(totFWLp) + Math.Abs(Convert.ToInt32(totSDF));
            }
            else
            {
                // The additional FWL is truncated to whole units here, while summary line "08"
                // adds it in full cents. This mirrors the calculation as written.
                totAmtPaid = totCPF + Math.Abs(totMBMF) + Math.Abs(totCdac) + Math.Abs(totSinda) + Math.Abs(totCC) + Math.Abs(totECF) + Math.Abs(totFWL) + Math.Abs(totCPFp) + Math.Abs(totFWLp) + Math.Abs(Convert.ToInt32(totSDF)) + Math.Truncate(AdditionFWL);
            }
            #endregion

        } //--Count Sum

        /// <summary>
        /// Adds one data row to the running totals. With cType "EmpQuery" the row is an employee
        /// transaction. With "EmpAlwQuery" it is an allowance, handled only when CPF_TYPE is empty,
        /// summed by PAYCODE and counted when Include is true. Any other cType adds nothing.
        /// </summary>
        protected void CountSumDetailTotal(string cType, System.Data.DataRow DtData)
        {
            if (cType == "EmpQuery")
            {
                // With an empty CPF_TYPE, FWL and SDF are summed and voluntary CPF is taken out of
                // the CPF total. Other CPF types add only TOTAL_CPF.
                if (CPF_TYPE == "")
                {
                    if (!isExcludeFWL)
                    {
                        // A DBNull column renders as an empty string, so null amounts add nothing
                        // instead of failing conversion.
                        if (DtData["FWL"].ToString() != "")
                        {
                            totFWL = totFWL + Convert.ToDecimal(DtData["FWL"].ToString());
                        }
                        else
                        {
                            totFWL = totFWL + 0;
                        }
                    }

                    if (DtData["SDF"].ToString() != "")
                    {
                        totSDF = totSDF + Convert.ToDecimal(DtData["SDF"]);
                    }
                    else
                    {
                        totSDF = totSDF + 0;
                    }
                    if (DtData["TOTAL_CPF"].ToString() != "")
                    {
                        // VOLCPF is converted without an empty check, so this row must carry a
                        // VOLCPF value even when TOTAL_CPF is empty. For example, TOTAL_CPF 800
                        // and VOLCPF 50 add 750.
                        totCPF = totCPF + Convert.ToDecimal(DtData["TOTAL_CPF"]) - Convert.ToDecimal(DtData["VOLCPF"]);
                    }
                    else
                    {
                        totCPF = totCPF + 0 - Convert.ToDecimal(DtData["VOLCPF"]);
                    }

                }
                else
                {
                    // The CPF total is not made absolute here. The "01" summary line applies
                    // Math.Abs only when it writes the total.
                    if (DtData["TOTAL_CPF"].ToString() != "")
                    {
                        totCPF = totCPF + Convert.ToDecimal(DtData["TOTAL_CPF"]);
                    }
                    else
                    {
                        totCPF = totCPF + 0;
                    }
                }
            }

            if (cType == "EmpAlwQuery")
            {
                // Allowance rows contribute nothing for a non-empty CPF_TYPE, so the "02" to "05"
                // and "10" summary lines then stay at zero and are not written.
                if (CPF_TYPE != "")
                {
                    return;
                }
                // Amounts are always added, whatever Include says. Include affects only the head
                // counts that feed the DCNT fields.
                if (DtData["PAYCODE"].ToString().TrimEnd() == "MOSQ")
                {
                    totMBMF = totMBMF + Convert.ToDecimal(DtData["AMOUNT"]);
                    if (Include)
                    {
                        noMBMF = noMBMF + 1;
                    }
                }
                else if (DtData["PAYCODE"].ToString().TrimEnd() == "SINDA")
                {
                    totSinda = totSinda + Convert.ToDecimal(DtData["AMOUNT"]);
                    if (Include)
                    {
                        noSinda = noSinda + 1;
                    }
                }
                else if (DtData["PAYCODE"].ToString().TrimEnd() == "CDAC")
                {
                    totCdac = totCdac + Convert.ToDecimal(DtData["AMOUNT"]);
                    if (Include)
                    {
                        noCdac = noCdac + 1;
                    }
                }
                else if (DtData["PAYCODE"].ToString().TrimEnd() == "EUCF")
                {
                    totECF = totECF + Convert.ToDecimal(DtData["AMOUNT"]);
                    if (Include)
                    {
                        noECF = noECF + 1;
                    }
                }
                else if (DtData["PAYCODE"].ToString().TrimEnd() == "COMC")
                {
                    // COMC amounts are scaled by nFactor; for example, 100 × 0.25 adds 25. With a
                    // zero factor nothing is added, but the employee is still counted.
                    if (nFactor != 0)
                    {
                        totCC = totCC + Convert.ToDecimal(DtData["AMOUNT"]) * nFactor;
                    }
                    if (Include)
                    {
                        noCC = noCC + 1;
                    }
                }
            }
        }
        /// <summary>
        /// Writes the detail lines for one employee transaction row. The main line comes from the
        /// D-type layout with CPF amounts and wages, and is written only for the new file type.
        /// When CPF_TYPE is empty, one further line follows for each non-zero MOSQ, SINDA, CDAC or
        /// EUCF allowance of that employee, reusing the same layout. The result goes into the
        /// shared Str1 buffer before it is appended to FileWriterProcess.
        /// </summary>
        protected void GenCPFReturnDetail(DataRow dtEmpTrxMainRow)
        {
            DbToken cToken1 = new DbToken();
            cToken1 = csReportFlex.GetDataConnToken();
            string currDate = (string)System.Web.HttpContext.Current.Session["period_selection"];
            // The same D00–D99 layout is reused below for the allowance lines, so both kinds of
            // line have identical field positions.
            var sqlFormula = "Select distinct Code, FieldType, Formula_Code, Col_From, Col_To, [Desc] as Descript, Value as ValueData, Format as FormatData, TRIMFUNCTION, Delimiter  " +
                             "from OUTDSKCPF_D Where [Code]='CPFRT' and FIELDTYPE between 'D00' and 'D99'  order by FIELDTYPE ";

            DataTable dtFormula = new DataTable();
            dtFormula = csReportFlex.FillDataSetForReport(cToken1, sqlFormula, "OUTDSKCPF_D");


            foreach (DataRow dtr in dtFormula.Rows)
            {
                // Widths are recomputed per field. EMP is forced to 15 for the new file type, as
                // in getStrDiskFormula.
                FieldSizeValue = Convert.ToInt32(dtr["Col_To"]) - Convert.ToInt32(dtr["Col_From"]) + 1;
                if (dtr["Formula_Code"].ToString().TrimEnd() == "EMP" && isNewFileType)
                {
                    FieldSizeValue = 15;
                }
                if (dtr["Formula_Code"].ToString().TrimEnd() == "MTH")
                {
                    tmp = ACode;
                }
                else if (dtr["Formula_Code"].ToString().TrimEnd() == "OW")
                {
                    // Negative wages are written as all zeros. Non-negative wages are written as
                    // truncated cents, so 1500.509 becomes 150050.
                    if (Convert.ToDecimal(dtEmpTrxMainRow["CPFOWWAGE"]) >= 0)
                    {
                        tmp = Convert.ToString(Math.Truncate(Convert.ToDecimal(dtEmpTrxMainRow["CPFOWWAGE"]) * 100)).PadLeft(FieldSizeValue, Convert.ToChar("0"));
                    }
                    else
                    {
                        tmp = Convert.ToString(Convert.ToString("0").PadLeft(FieldSizeValue, Convert.ToChar("0")));
                    }
                }
                else if (dtr["Formula_Code"].ToString().TrimEnd() == "AW")
                {
                    if (Convert.ToDecimal(dtEmpTrxMainRow["CPFAWWAGE"]) >= 0)
                    {
                        tmp = Convert.ToString(Math.Truncate(Convert.ToDecimal(dtEmpTrxMainRow["CPFAWWAGE"]) * 100)).PadLeft(FieldSizeValue, Convert.ToChar("0"));
                    }
                    else
                    {
                        tmp = "0".PadLeft(FieldSizeValue, Convert.ToChar("0"));
                    }
                }
                else if (dtr["Formula_Code"].ToString().TrimEnd() == "PAYC")
                {
                    // The main employee line always carries payment code "01". The allowance lines
                    // below use "02" to "05".
                    tmp = "01";
                }
                else if (dtr["Formula_Code"].ToString().TrimEnd() == "PAY")
                {
                    // With an empty CPF_TYPE, voluntary CPF is excluded before the absolute value
                    // is taken, matching how CountSumDetailTotal builds totCPF.
                    if (CPF_TYPE == "")
                    {
                        tmpNo = Math.Truncate(Math.Abs(Convert.ToDecimal(dtEmpTrxMainRow["TOTAL_CPF"]) - Convert.ToDecimal(dtEmpTrxMainRow["VOLCPF"])) * 100);
                    }
                    else
                    {
                        tmpNo = Math.Truncate(Math.Abs(Convert.ToDecimal(dtEmpTrxMainRow["TOTAL_CPF"])) * 100);
                    }
                    tmp = Convert.ToString(tmpNo).PadLeft(FieldSizeValue, Convert.ToChar("0"));

                }

                else if (dtr["Formula_Code"].ToString().TrimEnd() == "EMPS")
                {
                    // Statuses Z, F and S are all written as "L". Any other status is written as
                    // it is.
                    if (dtEmpTrxMainRow["EMP_STATUS"].ToString().TrimEnd() == "Z" || dtEmpTrxMainRow["EMP_STATUS"].ToString().TrimEnd() == "F" || dtEmpTrxMainRow["EMP_STATUS"].ToString().TrimEnd() == "S")
                    {
                        tmp = "L";
                    }
                    else
                    {
                        tmp = dtEmpTrxMainRow["EMP_STATUS"].ToString().TrimEnd();
                    }
                }

                else
                {
                    // Fields not handled here are rendered by getStrDiskFormula against the
                    // employee row, which must therefore provide FUND_AC_NO.
                    tmp = getStrDiskFormula(dtr, dtEmpTrxMainRow, isNewFileType, ref CPF_TYPE);
                }

                // Every field ends exactly FieldSizeValue wide: cut from the right or padded with
                // spaces on the right.
                if (tmp.Length > FieldSizeValue)
                {
                    tmp = tmp.Substring(0, Convert.ToInt32(FieldSizeValue));
                }
                else if (tmp.Length < FieldSizeValue)
                {
                    tmp = tmp.PadRight(Convert.ToInt32(FieldSizeValue), Convert.ToChar(" "));
                }

                Str1 = Str1 + tmp;
            }

            // For the old file type, the main employee line is built but not written.
            if (isNewFileType)
            {
                Str1 = Str1.PadRight(150, Convert.ToChar(" "));
                if (ctInit > 0)
                {
                    FileWriterProcess = FileWriterProcess + "\r\n";
                }
                ctInit = ctInit + 1;
                FileWriterProcess = FileWriterProcess + Str1;
                totRec = totRec + 1;
            }

            // Allowance lines exist only for an empty CPF_TYPE, the same condition under which
            // CountSumDetailTotal sums allowances.
            if (CPF_TYPE == "")
            {
                Str1 = "";
                tmpNo = 0;

                // Emp Alw
                string sGetProfCode = EPayrollSession.sProfileID.ToUpper();
                string sTmpQryString = "";
                //Get Query String from Session obj
                sTmpQryString = ((EPayrollToken)System.Web.HttpContext.Current.Session["EPayrollToken"]).XQuery;
                string sEmpQry = sqlEmpAlw;
                // This restricts the allowance query to the selected period and to this employee,
                // with quotes in the employee number doubled.
                sEmpQry = sEmpQry.Replace("$LOGON_PERIOD$", "'" + currDate.Substring(0, 6) + "' and EMPCODE='" + dtEmpTrxMainRow["EMP_NO"].ToString().TrimEnd().Replace("'", "''") + "' ");
                sEmpQry = sEmpQry.Replace("$LOGON_PERIOD$", "'" + currDate.Substring(0, 6) + "'");
                sEmpQry = sEmpQry.Replace("$PROFCODE$", sGetProfCode);
                sEmpQry = sEmpQry.Replace("$QueryString$", sTmpQryString);

                DataTable dtEmpTrxAlw2;
                dtEmpTrxAlw2 = new DataTable();
                dtEmpTrxAlw2 = csReportFlex.FillDataSetForReport(cToken1, sEmpQry, "EMPALWSUM");
                foreach (DataRow alw in dtEmpTrxAlw2.Rows)
                {
                    // Rows without an employee code and COMC rows never produce a line. COMC still
                    // counts in the "10" summary line through CountSumProcess.
                    if (alw["EMPCODE"].ToString().TrimEnd() == "")
                    {
                        continue;
                    }
                    if (alw["PAYCODE"].ToString().TrimEnd() == "COMC")
                    {
                        continue;
                    }

                    foreach (DataRow dtr in dtFormula.Rows)
                    {
                        FieldSizeValue = Convert.ToInt32(dtr["Col_To"]) - Convert.ToInt32(dtr["Col_From"]) + 1;
                        if (dtr["Formula_Code"].ToString().TrimEnd() == "EMP" && isNewFileType)
                        {
                            FieldSizeValue = 15;
                        }
                        // tmpNo was cleared when this block began and nothing in this loop sets it
                        // to anything else, so OW and AW are written as zeros on allowance lines.
                        if (dtr["Formula_Code"].ToString().TrimEnd() == "OW")
                        {
                            tmp = Convert.ToString(tmpNo).PadLeft(Convert.ToInt32(FieldSizeValue), Convert.ToChar("0"));
                        }
                        else if (dtr["Formula_Code"].ToString().TrimEnd() == "AW")
                        {
                            tmp = Convert.ToString(tmpNo).PadLeft(FieldSizeValue, Convert.ToChar("0"));
                        }
                        else if (dtr["Formula_Code"].ToString().TrimEnd() == "PAYC")
                        {
                            // The allowance pay code maps to its advice code, matching the summary
                            // lines: MOSQ "02", SINDA "03", CDAC "04", EUCF "05".
                            if (alw["PAYCODE"].ToString().TrimEnd() == "MOSQ")
                            {
                                tmp = "02";
                            }
                            else if (alw["PAYCODE"].ToString().TrimEnd() == "SINDA")
                            {
                                tmp = "03";
                            }
                            else if (alw["PAYCODE"].ToString().TrimEnd() == "CDAC")
                            {
                                tmp = "04";
                            }
                            else if (alw["PAYCODE"].ToString().TrimEnd() == "EUCF")
                            {
                                tmp = "05";
                            }
                        }
                        else if (dtr["Formula_Code"].ToString().TrimEnd() == "PAY")
                        {
                            // The allowance amount is written as absolute truncated cents, so
                            // −12.345 becomes 1234.
                            tmp = Convert.ToString(Math.Truncate(Math.Abs(Convert.ToDecimal(alw["Amount"])) * 100));
                            tmp = tmp.PadLeft(Convert.ToInt32(FieldSizeValue), Convert.ToChar("0"));
                        }
                        else if (dtr["Formula_Code"].ToString().TrimEnd() == "EMPS")
                        {
                            // Allowance lines carry a blank status.
                            tmp = " ";
                        }
                        else
                        {
                            tmp = getStrDiskFormula(dtr, alw, isNewFileType, ref CPF_TYPE);
                        }
                        if (tmp.Length > FieldSizeValue)
                        {
                            tmp = tmp.Substring(0, Convert.ToInt32(FieldSizeValue));
                        }
                        else if (tmp.Length < FieldSizeValue)
                        {
                            tmp = tmp.PadRight(Convert.ToInt32(FieldSizeValue), Convert.ToChar(" "));
                        }
                        Str1 = Str1 + tmp;

                    }

                    // Zero-amount allowances are skipped. Unlike the main line, allowance lines
                    // are written for both file types and padded to 150 characters only for the
                    // new one.
                    if (Convert.ToDecimal(alw["Amount"]) != 0 && alw["PAYCODE"].ToString().TrimEnd() != "COMC")
                    {
                        if (isNewFileType)
                        {
                            Str1 = Str1.PadRight(150, Convert.ToChar(" "));
                        }
                        if (ctInit > 0)
                        {
                            FileWriterProcess = FileWriterProcess + "\r\n";
                        }
                        ctInit = ctInit + 1;
                        FileWriterProcess = FileWriterProcess + Str1;
                        Str1 = "";
                        totRec = totRec + 1;
                    }
                    // The buffer is cleared after every allowance row, written or not, so a
                    // skipped row's fields do not leak into the next line.
                    Str1 = "";
                }
            }
        }

    }
}
