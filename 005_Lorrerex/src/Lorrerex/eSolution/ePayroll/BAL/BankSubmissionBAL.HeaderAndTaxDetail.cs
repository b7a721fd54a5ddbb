/*
 * Builds the header, batch-header and detail sections of a submission text file for the partial
 * BankSubmissionBAL class. Each method selects the format rows whose record-type code starts with
 * H, B or D, puts row values and totals into the shared param dictionary, and passes both to
 * GetFormulaCode, which writes into the StringBuilder that is returned. Keys added for one call
 * are removed again afterwards, because Dictionary.Add throws on a key that already exists.
 * HashTotal is a class field that several branches reset and accumulate. The LHDN detail pass
 * leaves Count and LHDNCount in param when it returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Policy;
using System.Text;
using Lorrerex.eSolution.ePayroll.DAL;
using EpayrollServiceLibrary;
using DataAccess;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class BankSubmissionBAL : BaseBAL, IBankSubmissionBAL
    {
        /// <summary>
        /// Writes the header records. For some CODE values it first queries the contribution or IBG
        /// rows, puts totals and counts into param, and resets and fills HashTotal. It formats the
        /// header, then removes the keys it added, so param leaves as it came in apart from
        /// HashTotal.
        /// </summary>
        private StringBuilder ProcessHeader(Dictionary<string, object> param, DataTable dtFormat, StringBuilder sb)
        {
            // IBG and MULTICURRENCY formats hold the record type in FIELDTYPE; every other
            // GenerateType uses RECORDTYPE. The comparison is an exact, case-sensitive match.
            var columnName = param["GenerateType"].ToString() == "IBG" || param["GenerateType"].ToString() == "MULTICURRENCY" ? "FIELDTYPE" : "RECORDTYPE";

            // Only the first character is compared, so any code starting with H counts as a header
            // row. The column value must be at least one character long, or Substring throws.
            var dtFormatH = dtFormat.AsEnumerable().Where(x => x[columnName].ToString().Substring(0, 1) == "H");
            // With no header rows the builder is returned untouched and no code-specific query
            // runs.
            if (dtFormatH.Count() == 0) return sb;

            if (param["CODE"].ToString() == "USOI")
            {
                // These four keys exist only while EPFSOCSOZAKATQuery runs and are removed as soon
                // as it returns. Add throws if any of them is already in param.
                param.Add("PAYCOD_EMP", "SOCSO_EMP");
                param.Add("TOTAL_PAYCODE", "TOTAL_SOCSO_WAGE");
                param.Add("PAYCODE_WAGE", "SOCSO_WAGE");
                param.Add("ZAKAT", string.Empty);

                // IS_EIS is optional. When present, its text must convert to a bool or
                // Convert.ToBoolean throws. A true value overwrites the three keys with EIS names
                // through the indexer, since the keys already exist.
                if (param.ContainsKey("IS_EIS") && Convert.ToBoolean(param["IS_EIS"].ToString()))
                {
                    param["PAYCOD_EMP"] = "EIS_EMP";
                    param["TOTAL_PAYCODE"] = "TOTAL_EIS_WAGE";
                    param["PAYCODE_WAGE"] = "EIS_WAGE";
                }

                DataTable dtEPFSOCSO = EPFSOCSOZAKATQuery(param);
                param.Remove("PAYCOD_EMP");
                param.Remove("TOTAL_PAYCODE");
                param.Remove("PAYCODE_WAGE");
                param.Remove("ZAKAT");

                // Resetting here stops a total left by an earlier call from being added to this
                // file's hash.
                HashTotal = 0;
                int EeCount = 0, ErCount = 0;
                bool isDecimal = true;
                for (int i = 0; i < dtEPFSOCSO.Rows.Count; i++)
                {
                    DataRow dr = dtEPFSOCSO.Rows[i];

                    decimal empee = 0;
                    // An empty or non-numeric value, including DBNull, whose text is empty, is
                    // treated as 0 rather than throwing.
                    isDecimal = decimal.TryParse(dr["EMPEE"].ToString(), out empee); if (!isDecimal) empee = 0;

                    decimal empser = 0;
                    isDecimal = decimal.TryParse(dr["EMPER"].ToString(), out empser); if (!isDecimal) empser = 0;

                    var paramContri = new Dictionary<string, object>();
                    paramContri.Add("EMPEE", empee);
                    paramContri.Add("EMPER", empser);
                    // The account number is trimmed and its dashes and spaces are removed, e.g. "
                    // 12-345 678 " becomes "12345678". A blank value passes an empty string.
                    paramContri.Add("FUND_AC_NO", !string.IsNullOrEmpty(dr["EMPLOYEE_SOCSO_AC_NO"].ToString().Trim()) ? dr["EMPLOYEE_SOCSO_AC_NO"].ToString().Trim().Replace("-", "").Replace(" ", "") : string.Empty);
                    // This is the 1-based position of the row, so for row i it equals i + 1.
                    paramContri.Add("CurrentIndex", dr.Table.Rows.IndexOf(dr) + 1);
                    HashTotal += HashRowEPFSOCSO(paramContri);

                    // Any nonzero value is counted, negative values included.
                    if (empee != 0)
                    {
                        EeCount++;
                    }

                    if (empser != 0)
                    {
                        ErCount++;
                    }
                }
                decimal totempee = 0;
                decimal totemper = 0;
                // On an empty table Compute returns DBNull, whose text is empty, so TryParse fails
                // and the total becomes 0. Example: EMPEE 10.50 and 4.00 with EMPER 20.00 gives
                // TOTSO 34.50.
                isDecimal = decimal.TryParse(dtEPFSOCSO.Compute("SUM(EMPEE)", string.Empty).ToString(), out totempee); if (!isDecimal) totempee = 0;
                isDecimal = decimal.TryParse(dtEPFSOCSO.Compute("SUM(EMPER)", string.Empty).ToString(), out totemper); if (!isDecimal) totemper = 0;
                param.Add("TOTSO", totempee + totemper);

                // Count is the number of all returned rows, including those whose contributions
                // are zero.
                param.Add("Count", dtEPFSOCSO.Rows.Count);
            }
            else if (param["CODE"].ToString() == "UEPI")
            {
                // Same query pattern as USOI, but with EPF column names and no EIS switch.
                param.Add("PAYCOD_EMP", "EPF_EMP");
                param.Add("TOTAL_PAYCODE", "TOTAL_EPF");
                param.Add("PAYCODE_WAGE", "EPF_WAGE");
                param.Add("ZAKAT", string.Empty);

                DataTable dtEPFSOCSO = EPFSOCSOZAKATQuery(param);
                param.Remove("PAYCOD_EMP");
                param.Remove("TOTAL_PAYCODE");
                param.Remove("PAYCODE_WAGE");
                param.Remove("ZAKAT");

                HashTotal = 0;
                int EeCount = 0, ErCount = 0;
                for (int i = 0; i < dtEPFSOCSO.Rows.Count; i++)
                {
                    DataRow dr = dtEPFSOCSO.Rows[i];
                    var paramContri = new Dictionary<string, object>();
                    // Unlike the USOI branch, a non-empty value that is not numeric throws here;
                    // an empty EMPEE or EMPER counts as zero here and in the counts below.
                    paramContri.Add("EMPEE", string.IsNullOrEmpty(dr["EMPEE"].ToString()) ? 0 : decimal.Parse(dr["EMPEE"].ToString()));
                    paramContri.Add("EMPER", string.IsNullOrEmpty(dr["EMPER"].ToString()) ? 0 : decimal.Parse(dr["EMPER"].ToString()));
                    // UEPI reads the account from FUND_AC_NO, while USOI reads
                    // EMPLOYEE_SOCSO_AC_NO.
                    paramContri.Add("FUND_AC_NO", string.IsNullOrEmpty(dr["FUND_AC_NO"].ToString().Trim()) ? string.Empty : dr["FUND_AC_NO"].ToString().Trim().Replace("-", "").Replace(" ", ""));
                    paramContri.Add("CurrentIndex", dr.Table.Rows.IndexOf(dr) + 1);
                    HashTotal += HashRowEPFSOCSO(paramContri);

                    // The counts parse the same text again, so a row is counted exactly when the
                    // value it contributed to the hash is nonzero.
                    if (!string.IsNullOrEmpty(dr["EMPEE"].ToString()) && decimal.Parse(dr["EMPEE"].ToString()) != 0)
                    {
                        EeCount++;
                    }

                    if (!string.IsNullOrEmpty(dr["EMPER"].ToString()) && decimal.Parse(dr["EMPER"].ToString()) != 0)
                    {
                        ErCount++;
                    }
                }
                // These four keys are what the UEPI header formulas can read, and they are removed
                // after formatting. TOTAL_EMP_EE and TOTAL_EMP_ER hold the raw Compute result,
                // which is DBNull when there are no rows.
                param.Add("EeCount", EeCount);
                param.Add("ErCount", ErCount);
                param.Add("TOTAL_EMP_EE", dtEPFSOCSO.Compute("SUM(EMPEE)", string.Empty));
                param.Add("TOTAL_EMP_ER", dtEPFSOCSO.Compute("SUM(EMPER)", string.Empty));
            }
            else if (param["CODE"].ToString() == "RHB")
            {
                // RHB runs the same EPF query and hash as UEPI, but adds no keys to param, so it
                // has nothing to clean up after formatting.
                param.Add("PAYCOD_EMP", "EPF_EMP");
                param.Add("TOTAL_PAYCODE", "TOTAL_EPF");
                param.Add("PAYCODE_WAGE", "EPF_WAGE");
                param.Add("ZAKAT", string.Empty);

                DataTable dtEPFSOCSO = EPFSOCSOZAKATQuery(param);
                param.Remove("PAYCOD_EMP");
                param.Remove("TOTAL_PAYCODE");
                param.Remove("PAYCODE_WAGE");
                param.Remove("ZAKAT");

                HashTotal = 0;
                int EeCount = 0, ErCount = 0;
                for (int i = 0; i < dtEPFSOCSO.Rows.Count; i++)
                {
                    DataRow dr = dtEPFSOCSO.Rows[i];
                    var paramContri = new Dictionary<string, object>();
                    paramContri.Add("EMPEE", string.IsNullOrEmpty(dr["EMPEE"].ToString()) ? 0 : decimal.Parse(dr["EMPEE"].ToString()));
                    paramContri.Add("EMPER", string.IsNullOrEmpty(dr["EMPER"].ToString()) ? 0 : decimal.Parse(dr["EMPER"].ToString()));
                    paramContri.Add("FUND_AC_NO", string.IsNullOrEmpty(dr["FUND_AC_NO"].ToString().Trim()) ? string.Empty : dr["FUND_AC_NO"].ToString().Trim().Replace("-", "").Replace(" ", ""));
                    paramContri.Add("CurrentIndex", dr.Table.Rows.IndexOf(dr) + 1);
                    HashTotal += HashRowEPFSOCSO(paramContri);

                    if (!string.IsNullOrEmpty(dr["EMPEE"].ToString()) && decimal.Parse(dr["EMPEE"].ToString()) != 0)
                    {
                        EeCount++;
                    }

                    if (!string.IsNullOrEmpty(dr["EMPER"].ToString()) && decimal.Parse(dr["EMPER"].ToString()) != 0)
                    {
                        ErCount++;
                    }
                }
            }
            else if (param["CODE"].ToString() == "BOT")  // BOT IBG BIRO payroll transaction format (fixed length)
            {
                var dtIBG = new DataTable();

                DataAccess.BankSubmissionDAL dal = new DataAccess.BankSubmissionDAL();
                // The DAL reports failure through zo.ErrMsg rather than by throwing, so the
                // message is checked before the result is used.
                DataTable dtOutDsk = dal.Get_OUTDSK_IBG_H_By_Code(zo, param);

                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                // IBG_BANK_GROUP is added only when a row came back, taken trimmed from the first
                // row. The later Remove does nothing when the key was never added.
                if (dtOutDsk != null && dtOutDsk.Rows.Count > 0)
                    param.Add("IBG_BANK_GROUP", dtOutDsk.Rows[0]["IBG_BANK_GROUP"].ToString().Trim());

                dtIBG = IBG_Details_Query(param);
                param.Add("Count", dtIBG.Rows.Count);
                // SUM over no rows would give DBNull, so an empty result is forced to 0. Example:
                // NETT_WAGE values 1500.00 and 2300.50 give 3800.50.
                param.Add("TotalAmount", dtIBG.Rows.Count == 0 ? 0 : dtIBG.Compute("SUM(NETT_WAGE)", string.Empty));
            }
            else if (param["CODE"].ToString() == "AFFINMAX") // AFFINMAX IBG BIRO payroll transaction format
            {
                var dtIBG = new DataTable();

                DataAccess.BankSubmissionDAL dal = new DataAccess.BankSubmissionDAL();
                // Same lookup, error check and totals as the BOT branch.
                DataTable dtOutDsk = dal.Get_OUTDSK_IBG_H_By_Code(zo, param);

                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                if (dtOutDsk != null && dtOutDsk.Rows.Count > 0)
                    param.Add("IBG_BANK_GROUP", dtOutDsk.Rows[0]["IBG_BANK_GROUP"].ToString().Trim());

                dtIBG = IBG_Details_Query(param);
                param.Add("Count", dtIBG.Rows.Count);
                param.Add("TotalAmount", dtIBG.Rows.Count == 0  ? 0 : dtIBG.Compute("SUM(NETT_WAGE)", string.Empty));
            }
            else if (param["CODE"].ToString() == "HSBCHUB")
            {
                var dtIBG = new DataTable();
                DataAccess.BankSubmissionDAL dal = new DataAccess.BankSubmissionDAL();
                // Same lookup, error check and totals as the BOT branch.
                DataTable dtOutDsk = dal.Get_OUTDSK_IBG_H_By_Code(zo, param);

                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                if (dtOutDsk != null && dtOutDsk.Rows.Count > 0)
                    param.Add("IBG_BANK_GROUP", dtOutDsk.Rows[0]["IBG_BANK_GROUP"].ToString().Trim());

                dtIBG = IBG_Details_Query(param);
                param.Add("Count", dtIBG.Rows.Count);
                param.Add("TotalAmount", dtIBG.Rows.Count == 0 ? 0 : dtIBG.Compute("SUM(NETT_WAGE)", string.Empty));
            }
            else if (param["CODE"].ToString() == "JPMS")
            {
                // SOCSO column names. Only the combined employee plus employer total is passed to
                // the header.
                param.Add("PAYCOD_EMP", "SOCSO_EMP");
                param.Add("TOTAL_PAYCODE", "TOTAL_SOCSO_WAGE");
                param.Add("PAYCODE_WAGE", "SOCSO_WAGE");
                param.Add("ZAKAT", string.Empty);

                DataTable dtSOCSO = EPFSOCSOZAKATQuery(param);
                param.Remove("PAYCOD_EMP");
                param.Remove("TOTAL_PAYCODE");
                param.Remove("PAYCODE_WAGE");
                param.Remove("ZAKAT");

                // When there are no contributions, no header is written. The temporary keys are
                // already removed, so param is unchanged.
                if (dtSOCSO.Rows.Count == 0) return sb;

                bool isDecimal = true;
                decimal totempee = 0;
                decimal totemper = 0;
                isDecimal = decimal.TryParse(dtSOCSO.Compute("SUM(EMPEE)", string.Empty).ToString(), out totempee); if (!isDecimal) totempee = 0;
                isDecimal = decimal.TryParse(dtSOCSO.Compute("SUM(EMPER)", string.Empty).ToString(), out totemper); if (!isDecimal) totemper = 0;
                param.Add("TOTSO", totempee + totemper);
            }
            else if (param["CODE"].ToString() == "JPME")
            {
                // EIS column names, otherwise the same as JPMS.
                param.Add("PAYCOD_EMP", "EIS_EMP");
                param.Add("TOTAL_PAYCODE", "TOTAL_EIS_WAGE");
                param.Add("PAYCODE_WAGE", "EIS_WAGE");
                param.Add("ZAKAT", string.Empty);

                DataTable dtSOCSO = EPFSOCSOZAKATQuery(param);
                param.Remove("PAYCOD_EMP");
                param.Remove("TOTAL_PAYCODE");
                param.Remove("PAYCODE_WAGE");
                param.Remove("ZAKAT");
                
                // As with JPMS, an empty result returns before any header is written, leaving
                // param unchanged.
                if (dtSOCSO.Rows.Count == 0) return sb;

                bool isDecimal = true;
                decimal totempee = 0;
                decimal totemper = 0;
                isDecimal = decimal.TryParse(dtSOCSO.Compute("SUM(EMPEE)", string.Empty).ToString(), out totempee); if (!isDecimal) totempee = 0;
                isDecimal = decimal.TryParse(dtSOCSO.Compute("SUM(EMPER)", string.Empty).ToString(), out totemper); if (!isDecimal) totemper = 0;
                param.Add("TOTSO", totempee + totemper);
            }


            // CopyToDataTable is safe here because the header rows were checked to be non-empty.
            // The formatter sees param with the code's extra keys still present.
            DataTable dt = dtFormatH.CopyToDataTable();
            sb = GetFormulaCode(param, dt, sb);

            // This cleanup matches the keys each branch added. RHB added none, and removing
            // IBG_BANK_GROUP when it was never added does nothing.
            if (param["CODE"].ToString() == "USOI")
            {
                param.Remove("TOTSO");
                param.Remove("Count");
            }
            else if (param["CODE"].ToString() == "BOT")
            {
                param.Remove("Count");
                param.Remove("TotalAmount");
                param.Remove("IBG_BANK_GROUP");
            }
            else if (param["CODE"].ToString() == "AFFINMAX")
            {
                param.Remove("Count");
                param.Remove("TotalAmount");
                param.Remove("IBG_BANK_GROUP");
            }
            else if (param["CODE"].ToString() == "UEPI")
            {
                param.Remove("EeCount");
                param.Remove("ErCount");
                param.Remove("TOTAL_EMP_EE");
                param.Remove("TOTAL_EMP_ER");
            }
            else if (param["CODE"].ToString() == "HSBCHUB")
            {
                param.Remove("Count");
                param.Remove("TotalAmount");
                param.Remove("IBG_BANK_GROUP");
            }
            else if (param["CODE"].ToString() == "JPMS" || param["CODE"].ToString() == "JPME")
            {
                param.Remove("TOTSO");
            }
            return sb;
        }
        /// <summary>
        /// Writes the batch-header records, those whose type code starts with B, from param as it
        /// stands, with no extra queries or keys.
        /// </summary>
        private StringBuilder ProcessBatchHeader(Dictionary<string, object> param, DataTable dtFormat, StringBuilder sb)
        {
            var columnName = param["GenerateType"].ToString() == "IBG" || param["GenerateType"].ToString() == "MULTICURRENCY" ? "FIELDTYPE" : "RECORDTYPE";

            var dtFormatH = dtFormat.AsEnumerable().Where(x => x[columnName].ToString().Substring(0, 1) == "B");
            // A format without B rows leaves the builder untouched.
            if (dtFormatH.Count() == 0) return sb;

            DataTable dt = dtFormatH.CopyToDataTable();
            sb = GetFormulaCode(param, dt, sb);
            return sb;
        }
        /// <summary>
        /// Writes one detail line per row returned by PTPTNQuery, using the D format rows. Each
        /// row's values are added to param, formatted, and removed before the next row.
        /// </summary>
        private StringBuilder ProcessDetailPTPTN(Dictionary<string, object> param, DataTable dtOutDD, StringBuilder sb)
        {
            // Detail rows are always picked by RECORDTYPE, whatever GenerateType is.
            // CopyToDataTable throws InvalidOperationException if the format has no D row.
            using (DataTable dt = (from data in dtOutDD.AsEnumerable()
                                   where data["RECORDTYPE"].ToString().Substring(0, 1) == "D"
                                   select data).CopyToDataTable())
            {
                using (DataTable dtOutDT = PTPTNQuery(param))
                {
                    for (int i = 0; i < dtOutDT.Rows.Count; i++)
                    {
                        DataRow dr = dtOutDT.Rows[i];

                        param.Add("NEW_IC", dr["NEW_IC"].ToString().Trim());
                        param.Add("EMP_NO", dr["EMP_NO"].ToString().Trim());
                        param.Add("PTPTNAMT", dr["AMOUNT"].ToString().Trim());// example: 320.00
                        // The amount becomes a string of digits with the decimal point dropped:
                        // "320.00" becomes "32000", and "320" without a point gets "00" appended,
                        // also giving "32000".
                        string[] arrAmount = param["PTPTNAMT"].ToString().Split('.');
                        if (arrAmount.Length > 1)
                        {
                            param["PTPTNAMT"] = arrAmount[0] + arrAmount[1];
                        }
                        else
                        {
                            param["PTPTNAMT"] = arrAmount[0] + "00";
                        } 
                        param.Add("CPTPTN_NO", dr["CPTPTN_NO"].ToString().Trim());
                        param.Add("EMP_NAME", dr["EMP_NAME"].ToString().Trim());
                        // DATE_DEDUCTION is always passed as an empty string.
                        param.Add("DATE_DEDUCTION", "");
                        sb = GetFormulaCode(param, dt, sb);
                        
                        // A formatter failure shows up as text starting with "error" at the start
                        // of the builder. The loop stops there, before the newline and the key
                        // removal.
                        if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0,5) == "error") break;

                        // Every record, the last one included, ends with a newline.
                        sb.Append(System.Environment.NewLine);
                        // The row's keys must be gone before the next row's Add calls, which throw
                        // on an existing key. ParamRemove is given exactly the keys added above.
                        ParamRemove(param, "NEW_IC,EMP_NO,PTPTNAMT,CPTPTN_NO,EMP_NAME,DATE_DEDUCTION".Split(','));
                    }
                }

            }

            return sb;
        }
        /// <summary>
        /// Writes one detail line per row from LHDNQuery. It also resets and accumulates HashTotal,
        /// counts the rows, and for RHBBL sums the tax amounts into LHDNCount. Count and LHDNCount
        /// are added to param at the end and are not removed here.
        /// </summary>
        private StringBuilder ProcessDetailLHDN(Dictionary<string, object> param, DataTable dtOutDD, StringBuilder sb)
        {
            using (DataTable dt = (from data in dtOutDD.AsEnumerable()
                                   where data["RECORDTYPE"].ToString().Substring(0, 1) == "D"
                                   select data).CopyToDataTable())
            {
                using (DataTable dtOutDT = LHDNQuery(param))
                {
                    // Count increases once per processed row in both hash branches. LHDNCount
                    // changes only for RHBBL.
                    int Count = 0;
                    HashTotal = 0;
                    decimal LHDNCount = 0;
                    bool isDecimal = true;
                    for (int i = 0; i < dtOutDT.Rows.Count; i++)
                    {
                        DataRow dr = dtOutDT.Rows[i];

                        param.Add("IS_EA_OLD", dr["IS_EA_OLD"].ToString().Trim());
                        param.Add("INCOME_TAX_AC_NO", dr["INCOME_TAX_AC_NO"].ToString().Trim());
                        param.Add("EMP_NO", dr["EMP_NO"].ToString().Trim());
                        param.Add("EMP_NAME", dr["EMP_NAME"].ToString().Trim());
                        param.Add("OLD_IC", dr["OLD_IC"].ToString().Trim());
                        param.Add("NEW_IC", dr["NEW_IC"].ToString().Trim());
                        param.Add("PASSPORT_NO", dr["PASSPORT_NO"].ToString().Trim());
                        // An empty tax sum counts as zero; decimal.Parse throws on a non-numeric
                        // one, which stops the whole file.
                        param.Add("SumPCB", string.IsNullOrEmpty(dr["SumPCB"].ToString()) ? 0 : decimal.Parse(dr["SumPCB"].ToString()));
                        param.Add("SumCP38", string.IsNullOrEmpty(dr["SumCP38"].ToString()) ? 0 : decimal.Parse(dr["SumCP38"].ToString()));
                        param.Add("ISMALAYSIAN", dr["ISMALAYSIAN"].ToString());
                        param.Add("NATIONAL", dr["NATIONAL"].ToString().Trim());
                        param.Add("NATIONAL_CODE", dr["NATIONAL_CODE"].ToString().Trim());
                        param.Add("CP39_COUNTRY_CODE", dr["CP39_COUNTRY_CODE"].ToString().Trim());
                        sb = GetFormulaCode(param, dt, sb);

                        if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error") break;

                        //edit for Maybank NIRC
                        if (param["CODE"].ToString() == "MBBRCL")

                            sb.Append("|"); //addition for Maybank NIRC

                        else if (param["CODE"].ToString() == "RHBBL")

                            sb.Remove(sb.Length - 1, 1); //removing for RHBB NIRC

                        // By this point an MBBRCL line has had "|" appended and an RHBBL line has
                        // lost its last character. The newline is added after either change.
                        sb.Append(System.Environment.NewLine);
                        // IS_EA_OLD is removed along with the others, so the next row's Add calls
                        // do not collide.
                        ParamRemove(param, "INCOME_TAX_AC_NO,EMP_NO,EMP_NAME,OLD_IC,NEW_IC,PASSPORT_NO,SumPCB,SumCP38,ISMALAYSIAN,NATIONAL,NATIONAL_CODE,IS_EA_OLD,CP39_COUNTRY_CODE".Split(','));




                        // RHBBL hash: each row adds the whole part of its PCB amount multiplied by
                        // the last four digits of its tax reference number.
                        if (param["CODE"].ToString() == "RHBBL")
                        {
                            // Removing dashes makes a negative amount count as positive, e.g.
                            // "-120.00" parses as 120.00.
                            string strPCB = dr["SumPCB"].ToString().Replace("-", "");
                            string strCP38 = dr["SumCP38"].ToString().Replace("-", "");
                            decimal checktotaltaxamount2 = 0;
                            isDecimal = decimal.TryParse(strPCB, out checktotaltaxamount2); if (!isDecimal) checktotaltaxamount2 = 0;
                            // LHDNCount is the sum of PCB and CP38. Only PCB feeds the hash below.
                            if (checktotaltaxamount2 != 0)
                            {
                                LHDNCount += checktotaltaxamount2;
                            }

                            decimal checktotaltaxamount3 = 0;
                            isDecimal = decimal.TryParse(strCP38, out checktotaltaxamount3); if (!isDecimal) checktotaltaxamount3 = 0;
                            if (checktotaltaxamount3 != 0)
                            {
                                LHDNCount += checktotaltaxamount3;
                            }

                            string IncomeTaxAcNo = dr["INCOME_TAX_AC_NO"].ToString().Trim().Replace(" ", "");
                            // When the text ends with ")", everything from the first "(" on is
                            // dropped, e.g. "1234567890(1)" becomes "1234567890". Otherwise the
                            // text before the first ")" is kept.
                            if (IncomeTaxAcNo.Contains("(") && IncomeTaxAcNo.Contains(")"))
                            {
                                var lastChar = IncomeTaxAcNo.Substring(IncomeTaxAcNo.Length - 1);
                                if (lastChar == ")")
                                {
                                    IncomeTaxAcNo = IncomeTaxAcNo.Split('(')[0];
                                }
                                else
                                {
                                    IncomeTaxAcNo = IncomeTaxAcNo.Split(')')[0];
                                }
                            }

                            // The reference passes through both helpers before the length rules
                            // below.
                            IncomeTaxAcNo = RemoveNonDigit(IncomeTaxAcNo);
                            IncomeTaxAcNo = Removepunctuation(IncomeTaxAcNo);

                            // The first ten characters are kept, then the last four:
                            // "123456789012" becomes "1234567890" and then "7890". A string of
                            // four characters or fewer is kept as it is, and an empty one becomes
                            // "0", which makes the row add nothing.
                            if (IncomeTaxAcNo.Length > 10)
                            {
                                IncomeTaxAcNo = IncomeTaxAcNo.Substring(0, 10);
                            }

                            if (IncomeTaxAcNo.Length > 4)
                            {
                                IncomeTaxAcNo = IncomeTaxAcNo.Substring(IncomeTaxAcNo.Length - 4);
                            }
                            else if (IncomeTaxAcNo.Length == 0)
                            {
                                IncomeTaxAcNo = "0";
                            }

                            // Formatting to two places and splitting on the point keeps the whole
                            // part, so 250.75 gives 250.
                            var CP39Amt = checktotaltaxamount2.ToString("0.00");
                            CP39Amt = CP39Amt.Split('.')[0];
                            
                            var CP39Amount = decimal.Parse(CP39Amt);
                            // Example: 250 × 7890 = 1972500 is added to HashTotal.
                            var summCP39 = CP39Amount * decimal.Parse(IncomeTaxAcNo);
                            HashTotal += summCP39;

                            Count = Count + 1;
                        }
                        else
                        {
                            // Every other code hashes PCB, CP38 and two reformatted copies of the
                            // tax reference through HashRowLHDN.
                            var paramContri = new Dictionary<string, object>();
                            paramContri.Add("PCB", string.IsNullOrEmpty(dr["SumPCB"].ToString()) ? 0 : decimal.Parse(dr["SumPCB"].ToString()));
                            paramContri.Add("CP38", string.IsNullOrEmpty(dr["SumCP38"].ToString()) ? 0 : decimal.Parse(dr["SumCP38"].ToString()));
                            paramContri.Add("WifeCode", ChangeFormat(dr["INCOME_TAX_AC_NO"].ToString().Trim(), "IncomeTaxReferenceNumber", "Y", 1));
                            // For MBB.MBBIRC.ELKR the reference number is left out of the hash and
                            // passed as empty.
                            if (param["CODE"].ToString() == "MBB.MBBIRC.ELKR")
                            {
                                paramContri.Add("IncomeTaxAcNo", string.Empty);
                            }
                            else
                            {
                                paramContri.Add("IncomeTaxAcNo", ChangeFormat(dr["INCOME_TAX_AC_NO"].ToString().Trim(), "IncomeTaxReferenceNumber", string.Empty, 10));
                            }
                            HashTotal += HashRowLHDN(paramContri);
                            Count = Count + 1;
                        }
                    }

                    // For RHBBL the final hash keeps only the last six digits of its whole part,
                    // e.g. 12345678.90 becomes "12345678" and then 345678.
                    if (param["CODE"].ToString() == "RHBBL")
                    {
                        var LHDNount = HashTotal.ToString("0.00");
                        LHDNount = LHDNount.Split('.')[0];

                        if (LHDNount.Length > 6)
                        {
                            LHDNount = LHDNount.Substring(LHDNount.Length - 6);
                        }

                        HashTotal = decimal.Parse(LHDNount);
                    }

                    // Both keys stay in param after return, so param must not already hold Count
                    // or LHDNCount when this runs, or Add throws.
                    param.Add("Count", Count);
                    param.Add("LHDNCount", LHDNCount);
                }

            }

            return sb;
        }
    }
}
