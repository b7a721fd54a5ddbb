/*
 * Builds the per-employee detail lines and the hash totals for statutory payment files, in four
 * variants: EPF, SOCSO, EIS and ZAKAT. Each method first copies the detail-format rows (RECORDTYPE
 * starting with "D") out of dtOutDD. It then adds category keys to param, runs EPFSOCSOZAKATQuery
 * and removes those keys again. For each result row it adds the row's fields to param, calls
 * GetFormulaCode to append one formatted line to sb, removes the row keys and adds the row's share
 * to the HashTotal field, which each method resets to 0. After the loop, counts and totals are
 * added to param for the caller, so the same dictionary carries input in and results out.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using EpayrollServiceLibrary;
using Renci.SshNet;
using Lorrerex.Misc;
#endregion

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class BankSubmissionBAL : BaseBAL, IBankSubmissionBAL
    {
             #region EPF

        /// <summary>
        /// This Function Used to get the Result of EPF and SOCSO details.
        /// </summary>
        /// <param name="param">Paramenter for Query</param>
        /// <param name="dtOutDD">Out put Data Rows Collections</param>
        /// <param name="sb">Output String Builder Result</param>
        /// <returns></returns>
        private StringBuilder ProcessDetailEPF(ref Dictionary<string, object> param, DataTable dtOutDD, StringBuilder sb)
        {
            // Keeps only rows whose RECORDTYPE starts with "D". CopyToDataTable throws
            // InvalidOperationException when no row matches, and Substring(0, 1) throws on an
            // empty RECORDTYPE, so dtOutDD must hold at least one detail row with a non-empty
            // type.
            using (DataTable dtDetail = (from e in dtOutDD.AsEnumerable()
                                         where (e["RECORDTYPE"].ToString()).Substring(0, 1) == "D"
                                         select e).CopyToDataTable()) //For getting the Details from the out put list
            {
                // These four keys tell EPFSOCSOZAKATQuery which pay codes to read for EPF. They
                // are removed straight after the query because Dictionary.Add throws
                // ArgumentException on a duplicate key, and the other categories add the same keys
                // with different values.
                param.Add("PAYCOD_EMP", "EPF_EMP");
                param.Add("TOTAL_PAYCODE", "TOTAL_EPF");
                param.Add("PAYCODE_WAGE", "EPF_WAGE");
                param.Add("ZAKAT", string.Empty);
                // The query result is disposed when this block ends, so every total read from it
                // with Compute must be taken inside the block, as is done below.
                using (DataTable dataResult = EPFSOCSOZAKATQuery(param)) //Do query for EPF Detail
                {
                    param.Remove("PAYCOD_EMP");
                    param.Remove("TOTAL_PAYCODE");
                    param.Remove("PAYCODE_WAGE");
                    param.Remove("ZAKAT");
                    //EPF Processing
                    HashTotal = 0;
                    // ecount and ercount count the rows with a non-zero employee share and a
                    // non-zero employer share. They are filled only in the hash branches below.
                    int ecount = 0;
                    int ercount = 0;
                    foreach (DataRow dr in dataResult.Rows)
                    {
                        // Each row's values go into the shared param dictionary under fixed keys.
                        // They must all be removed (see ParamRemove below) before the next row, or
                        // the next Add throws on the duplicate key.
                        param.Add("IS_SOCSO_OLD", dr["IS_SOCSO_OLD"].ToString().Trim());
                        param.Add("EMP_NO", dr["EMPCODE"].ToString().Trim());
                        param.Add("EMP_NAME", dr["EMP_NAME"].ToString().Trim());
                        param.Add("OLD_IC", dr["OLD_IC"].ToString().Trim());
                        param.Add("NEW_IC", dr["NEW_IC"].ToString().Trim());
                        param.Add("PASSPORT_NO", dr["PASSPORT_NO"].ToString().Trim());
                        param.Add("FUND_AC_NO", dr["FUND_AC_NO"].ToString().Trim());
                        param.Add("EMPLOYEE_EPF_AC_NO", dr["EMPLOYEE_EPF_AC_NO"].ToString().Trim());
                        // These use decimal.Parse, so an empty or DBNull EMPEE, EMPER or WAGE
                        // raises FormatException here, before the TryParse fallbacks in the hash
                        // section are reached.
                        param.Add("EMPEE", decimal.Parse(dr["EMPEE"].ToString()));
                        param.Add("EMPER", decimal.Parse(dr["EMPER"].ToString()));
                        param.Add("WAGE", decimal.Parse(dr["WAGE"].ToString()));
                        param.Add("FUND_INITIAL", dr["FUND_INITIAL"].ToString().Trim());
                        // CurrentIndex is the 1-based position of the row in the query result. For
                        // example, the third row of dataResult gets 3.
                        param.Add("CurrentIndex", dr.Table.Rows.IndexOf(dr) + 1);
                        param.Add("ISMALAYSIAN", dr["ISMALAYSIAN"].ToString());
                        param.Add("NATIONAL", dr["CP39_COUNTRY_CODE"].ToString().Trim());
                        param.Add("IS_EPF_OLD", dr["IS_EPF_OLD"].ToString().Trim());
                        param.Add("EPFVOLEMPEE", (dr["EPFVOLEMPEE"].ToString()));
                        param.Add("EPFVOLEMPER", (dr["EPFVOLEMPER"].ToString()));
                        // GetFormulaCode receives the current builder and its return value
                        // replaces sb. All earlier lines stay in the same builder.
                        sb = GetFormulaCode(param, dtDetail, sb);
                        // The error test looks only at the first five characters of the whole
                        // builder, so "error" is caught only when it sits at the very start of sb.
                        // On a match the builder is returned at once, and this row's keys stay in
                        // param.
                        if (!string.IsNullOrEmpty(sb.ToString()))
                        {
                            if (sb.ToString().Length >= 5)
                            {
                                if (sb.ToString().Substring(0, 5) == "error")
                                {
                                    return sb;
                                }
                            }
                        }

                        // For RHBBT the last character in the builder is dropped before the line
                        // break is added. If sb were empty, Remove would get a start of -1 and
                        // throw ArgumentOutOfRangeException.
                        if (param["CODE"].ToString() == "RHBBT")
                        { sb.Remove(sb.Length - 1, 1); }
                        sb.Append(Environment.NewLine);
                        // This one comma-split list removes every row key added above,
                        // IS_SOCSO_OLD included, so the next iteration's Add calls do not collide.
                        ParamRemove(param, "EMP_NO,EMP_NAME,OLD_IC,NEW_IC,PASSPORT_NO,FUND_AC_NO,EMPEE,EMPER,WAGE,FUND_INITIAL,CurrentIndex,ISMALAYSIAN,NATIONAL,EMPLOYEE_EPF_AC_NO,IS_SOCSO_OLD,IS_EPF_OLD,EPFVOLEMPEE,EPFVOLEMPER".Split(','));
                        #region Hash total
                        // RHBBT row hash: the integer part of (EMPEE + EMPER, plus the voluntary
                        // shares when included) is multiplied by the last four digits of the
                        // cleaned employee EPF account number. The product is added to HashTotal.
                        if (param["CODE"].ToString() == "RHBBT")
                        {
                            // A missing or non-numeric share counts as 0 for the hash, so one bad
                            // value does not stop the file.
                            decimal c_inEmpee = 0;
                            bool Issuccess = decimal.TryParse(dr["EMPEE"].ToString(), out c_inEmpee);
                            if (!Issuccess)
                                c_inEmpee = 0;
                            decimal c_inEmper = 0;
                            Issuccess = decimal.TryParse(dr["EMPER"].ToString(), out c_inEmper);
                            if (!Issuccess)
                                c_inEmper = 0;


                            decimal volempee = 0;
                            decimal volemper = 0;

                            // Voluntary shares join the row hash only when chkIncludeVoluntary is
                            // present and parses as true. Otherwise volempee and volemper stay 0.
                            if (param.ContainsKey("chkIncludeVoluntary"))
                            {
                                if (bool.Parse(param["chkIncludeVoluntary"].ToString()))
                                {
                                    Issuccess = decimal.TryParse(dr["EPFVOLEMPEE"].ToString(), out volempee);
                                    if (!Issuccess)
                                        volempee = 0;
                                    Issuccess = decimal.TryParse(dr["EPFVOLEMPER"].ToString(), out volemper);
                                    if (!Issuccess)
                                        volemper = 0;
                                }
                            }


                            // Spaces are stripped and the result is passed through
                            // Removepunctuation. At most the first 12 characters are kept, then
                            // RemoveNonDigit is applied and the last 4 characters remain. An empty
                            // result becomes "0", so that row adds nothing to the hash. Example: a
                            // cleaned value of 1234567890 gives 7890.
                            string hashValue = dr["EMPLOYEE_EPF_AC_NO"].ToString().Trim().Replace(" ", "");
                            hashValue = Removepunctuation(hashValue);
                            if (hashValue.Length > 12) { hashValue = hashValue.Substring(0, 12); }
                            hashValue = RemoveNonDigit(hashValue);
                            if (hashValue.Length > 4) { hashValue = hashValue.Substring(hashValue.Length - 4); }
                            else if (hashValue.Length == 0) { hashValue = "0"; }
                            decimal sum1 = c_inEmpee + c_inEmper + volempee + volemper;

                            // Formatting to "0.00" rounds to two places before the fraction is cut
                            // off. For example, 110.50 + 130.00 = 240.50 gives "240", while
                            // 240.999 gives "241.00" and so 241. With account digits 7890, 240 ×
                            // 7890 = 1,893,600 is added to HashTotal.
                            string row1 = sum1.ToString("0.00");

                            //Get value before decimal point
                            row1 = row1.Split('.')[0];
                            decimal hash1 = decimal.Parse(row1);
                            decimal hash2 = (hash1) * decimal.Parse(hashValue);
                            HashTotal = HashTotal + hash2;

                            // Counting happens only inside the bank branches. The UEPI branch does
                            // not update ecount or ercount, so both stay 0 for that code.
                            if (c_inEmpee != 0)
                            { ecount++; }
                            if (c_inEmper != 0)
                            { ercount++; }
                        }
                        else if (param["CODE"].ToString() == "UEPI")
                        {
                            // UEPI hash: the employee EPF account is reduced to digits and cut to
                            // its first 21 characters. That value is added to HashTotal as a
                            // number, and an empty value adds 0. Example: account digits 1234567
                            // add 1,234,567.
                            string hashValue = dr["EMPLOYEE_EPF_AC_NO"].ToString().Trim().Replace(" ", "");
                            hashValue = Removepunctuation(hashValue);
                            hashValue = RemoveNonDigit(hashValue);
                            if (hashValue.Length > 21) { hashValue = hashValue.Substring(0, 21); }
                            if (!string.IsNullOrEmpty(hashValue))
                                HashTotal = HashTotal + decimal.Parse(hashValue);
                            else
                                HashTotal = HashTotal + 0;
                        }
                        else
                        {
                            // For all other codes the row hash comes from HashRowEPFSOCSO. It
                            // receives the employee and employer shares (empty treated as 0), an
                            // account number and the 1-based row index.
                            Dictionary<string, object> param_row2 = new Dictionary<string, object>();
                            param_row2.Add("EMPEE", string.IsNullOrEmpty(dr["EMPEE"].ToString()) ? 0 : decimal.Parse(dr["EMPEE"].ToString()));
                            param_row2.Add("EMPER", string.IsNullOrEmpty(dr["EMPER"].ToString()) ? 0 : decimal.Parse(dr["EMPER"].ToString()));
                            // MBB uses the EPFACCNO member for every row in place of the row's
                            // FUND_AC_NO. Other codes use the row's FUND_AC_NO with dashes and
                            // spaces removed.
                            if (param["CODE"].ToString() == "MBB")
                                param_row2.Add("FUND_AC_NO", string.IsNullOrEmpty(this.EPFACCNO) ? string.Empty : this.EPFACCNO);
                            else
                                param_row2.Add("FUND_AC_NO", string.IsNullOrEmpty(dr["FUND_AC_NO"].ToString().Trim()) ? string.Empty : dr["FUND_AC_NO"].ToString().Trim().Replace("-", "").Replace(" ", ""));
                            param_row2.Add("CurrentIndex", dr.Table.Rows.IndexOf(dr) + 1);
                            HashTotal = HashTotal + HashRowEPFSOCSO(param_row2);

                            // The counts parse EMPEE and EMPER again with decimal.Parse, so here
                            // both must be numeric text even though the hash step above accepted
                            // empty values.
                            if (decimal.Parse(dr["EMPEE"].ToString()) != 0)
                            { ecount++; }
                            if (decimal.Parse(dr["EMPER"].ToString()) != 0)
                            { ercount++; }
                        }
                        #endregion
                    }
                    // RHBBT file total: the integer part of HashTotal is kept, and only its last 6
                    // digits if it is longer. For example, 12,345,678 becomes 345678.
                    if (param["CODE"].ToString() == "RHBBT")
                    {
                        string row1 = HashTotal.ToString("0.00");

                        //Get value before decimal point
                        row1 = row1.Split('.')[0];

                        //Remove redundant digit if exists, get last 6 digit only
                        if (row1.Length > 6)
                        {
                            row1 = row1.Substring(row1.Length - 6);
                        }

                        HashTotal = decimal.Parse(row1);
                    }

                    // Results go into param with Add, so EeCount, ErCount, TOTAL_EMP_EE,
                    // TOTAL_EMP_ER, TOTAL and Count must not already be in the dictionary when
                    // this method runs.
                    param.Add("EeCount", ecount);
                    param.Add("ErCount", ercount);
                    // Unlike the per-row check, this reads chkIncludeVoluntary without
                    // ContainsKey, so the key must be present in param by this point.
                    if (bool.Parse(param["chkIncludeVoluntary"].ToString()))
                    {
                        // With the voluntary option, each side's total is the sum of the
                        // compulsory column plus the sum of the matching voluntary column over all
                        // result rows.
                        param.Add("TOTAL_EMP_EE", dataResult.Compute("SUM(EMPEE) + SUM(EPFVOLEMPEE)", string.Empty));
                        param.Add("TOTAL_EMP_ER", dataResult.Compute("SUM(EMPER) + SUM(EPFVOLEMPER)", string.Empty));
                    }
                    else
                    {
                        param.Add("TOTAL_EMP_EE", dataResult.Compute("SUM(EMPEE)", string.Empty));
                        param.Add("TOTAL_EMP_ER", dataResult.Compute("SUM(EMPER)", string.Empty));
                    }

                    // Compute can return DBNull, whose text is empty; this is treated as 0. TOTAL
                    // is the employee total plus the employer total, for example 1,200.00 +
                    // 1,500.00 = 2,700.00.
                    decimal x = string.IsNullOrEmpty(param["TOTAL_EMP_EE"].ToString()) ? 0 : decimal.Parse(param["TOTAL_EMP_EE"].ToString());
                    decimal y = string.IsNullOrEmpty(param["TOTAL_EMP_ER"].ToString()) ? 0 : decimal.Parse(param["TOTAL_EMP_ER"].ToString());
                    param.Add("TOTAL", x + y);
                    // For EPF, Count is every row of the query result, including rows whose shares
                    // are zero. The SOCSO and EIS methods count only non-zero rows.
                    param.Add("Count", dataResult.Rows.Count);
                }
            }
            return sb;
        }
             #endregion
             #region SOCSO

        /// <summary>
        /// This Function Used to get the Result of SOCSO and SOCSO details.
        /// </summary>
        /// <param name="param">Paramenter for Query</param>
        /// <param name="dtOutDD">Out put Data Rows Collections</param>
        /// <param name="sb">Output String Builder Result</param>
        /// <returns></returns>
        private StringBuilder ProcessDetailSOCSO(ref Dictionary<string, object> param, DataTable dtOutDD, StringBuilder sb)
        {
            // Filters the same detail-format rows as the EPF method. The same precondition holds:
            // at least one row whose RECORDTYPE starts with "D".
            using (DataTable dtDetail = (from e in dtOutDD.AsEnumerable()
                                         where (e["RECORDTYPE"].ToString()).Substring(0, 1) == "D"
                                         select e).CopyToDataTable()) //For getting the Details from the out put list
            {
                // The caller's dtOutDD is disposed once the detail rows are copied, so the caller
                // must not rely on it after this call. The EPF method does not do this.
                dtOutDD.Dispose();
                // These keys select the SOCSO pay codes for the query and are removed right after
                // it, for the same duplicate-key reason as in the EPF method.
                param.Add("PAYCOD_EMP", "SOCSO_EMP");
                param.Add("TOTAL_PAYCODE", "TOTAL_SOCSO_WAGE");
                param.Add("PAYCODE_WAGE", "SOCSO_WAGE");
                param.Add("ZAKAT", string.Empty);
                using (DataTable dataResult = EPFSOCSOZAKATQuery(param)) //Do query for SOCSO Detail
                {
                    param.Remove("PAYCOD_EMP");
                    param.Remove("TOTAL_PAYCODE");
                    param.Remove("PAYCODE_WAGE");
                    param.Remove("ZAKAT");
                    //SOCSO Processing
                    HashTotal = 0;
                    // ecount and ercount count non-zero employee and employer shares, and count is
                    // the number of rows actually written.
                    int ecount = 0;
                    int ercount = 0;
                    int count = 0;
                    // Issuccess is shared by the per-row parses and the totals after the loop.
                    bool Issuccess = true;
                    for (int i = 0; i < dataResult.Rows.Count; i++)
                    {
                        DataRow dr = dataResult.Rows[i];
                        // A row is skipped only when both EMPEE and EMPER read exactly "0" as
                        // text. A value shown as "0.00" does not equal "0", so such a row is still
                        // written and counted.
                        if (dr["EMPEE"].ToString() != "0" || dr["EMPER"].ToString() != "0")
                        {
                            count++;
                            decimal empee = 0;
                            // Failed parses fall back to 0. These parsed values, not the raw text,
                            // are what go into param and the hash.
                            Issuccess = decimal.TryParse(dr["EMPEE"].ToString(), out empee);
                            if (!Issuccess)
                                empee = 0;
                            decimal emper = 0;
                            Issuccess = decimal.TryParse(dr["EMPER"].ToString(), out emper);
                            if (!Issuccess)
                                emper = 0;
                            // All row keys added here are removed at the end of this branch. An
                            // early error return leaves them in param.
                            param.Add("EMP_NO", dr["EMPCODE"].ToString().Trim());
                            param.Add("EMP_NAME", dr["EMP_NAME"].ToString().Trim());
                            param.Add("IS_SOCSO_OLD", dr["IS_SOCSO_OLD"].ToString().Trim());
                            param.Add("OLD_IC", dr["OLD_IC"].ToString().Trim());
                            param.Add("NEW_IC", dr["NEW_IC"].ToString().Trim());
                            param.Add("SOCSO_OLD", dr["SOCSO_OLD"].ToString().Trim());
                            param.Add("SOCSO_SSFW", dr["SOCSO_SSFW"].ToString().Trim());
                            param.Add("SOCSO_SSN", dr["SOCSO_SSN"].ToString().Trim());
                            param.Add("PASSPORT_NO", dr["PASSPORT_NO"].ToString().Trim());
                            param.Add("FUND_AC_NO", dr["FUND_AC_NO"].ToString().Trim());
                            param.Add("NATIONAL_CODE", dr["NATIONAL_CODE"].ToString().Trim());
                            param.Add("EMPEE", empee);
                            param.Add("EMPER", emper);
                            param.Add("FUND_INITIAL", dr["FUND_INITIAL"].ToString().Trim());
                            param.Add("EMPLOYEE_SOCSO_AC_NO", dr["EMPLOYEE_SOCSO_AC_NO"].ToString().Trim());
                            param.Add("HIRED_DATE", dr["HIRED_DATE"].ToString());
                            param.Add("TERMINATION_DATE", dr["TERMINATION_DATE"].ToString());
                            param.Add("SOCSO_EMP_DATE", dr["EMPLOYMENTDATE"].ToString());
                            param.Add("SOCSO_EMP_STATUS", dr["SOCSO_EMP_STATUS"].ToString());
                            // Same error test as in the EPF method: only an "error" text at the
                            // very start of the builder ends processing, returning sb as it is.
                            sb = GetFormulaCode(param, dtDetail, sb);
                            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
                            {
                                return sb;
                            }
                            // RHBBS drops the last character of the builder before each line
                            // break, in the same way RHBBT does for EPF.
                            if (param["CODE"].ToString() == "RHBBS")
                            { sb.Remove(sb.Length - 1, 1); }
                            sb.Append(Environment.NewLine);

                            #region Hash Total

                            // RHBBS row hash picks its identifier by SOCSO_OLD. "1" takes the
                            // row's new IC; "2" takes the first non-empty of old IC, passport and
                            // new IC; "3" takes the SSN value; "W" takes the SSFW value. Any other
                            // value leaves the identifier empty, which becomes "0" and adds
                            // nothing.
                            if (param["CODE"].ToString() == "RHBBS")
                            {
                                string hashValue = string.Empty;
                                if (param["SOCSO_OLD"].ToString() == "1")
                                {
                                    hashValue = !string.IsNullOrEmpty(dr["NEW_IC"].ToString().Trim()) ? dr["NEW_IC"].ToString().Trim().Replace("-", "").Replace(" ", "") : string.Empty;
                                }
                                else if (param["SOCSO_OLD"].ToString() == "2")
                                {
                                    hashValue = !string.IsNullOrEmpty(Removepunctuation(param["OLD_IC"].ToString().Trim().Replace("-", "").Replace(" ", ""))) ? Removepunctuation(param["OLD_IC"].ToString().Trim().Replace("-", "").Replace(" ", "")) : !string.IsNullOrEmpty(Removepunctuation(param["PASSPORT_NO"].ToString().Trim().Replace("-", "").Replace(" ", ""))) ? Removepunctuation(param["PASSPORT_NO"].ToString().Trim().Replace("-", "").Replace(" ", "")) : Removepunctuation(param["NEW_IC"].ToString().Trim().Replace("-", "").Replace(" ", ""));
                                }
                                else if (param["SOCSO_OLD"].ToString() == "3")
                                {
                                    hashValue = param["SOCSO_SSN"].ToString().Trim().Replace("-", "").Replace(" ", "");
                                }
                                else if (param["SOCSO_OLD"].ToString() == "W")
                                {
                                    hashValue = param["SOCSO_SSFW"].ToString().Trim().Replace("-", "").Replace(" ", "");
                                }
                                // The identifier is reduced the same way as the EPF account: at
                                // most the first 12 characters, digits only, then the last 4. An
                                // empty result becomes "0".
                                hashValue = Removepunctuation(hashValue);
                                if (hashValue.Length > 12) { hashValue = hashValue.Substring(0, 12); }
                                hashValue = RemoveNonDigit(hashValue);
                                if (hashValue.Length > 4) { hashValue = hashValue.Substring(hashValue.Length - 4); }
                                else if (hashValue.Length == 0) { hashValue = "0"; }

                                // The integer part of the employee plus employer share is
                                // multiplied by those four digits. For example, 39.25 + 137.75 =
                                // 177.00 with digits 4321 gives 177 × 4321 = 764,817.
                                decimal sum1 = empee + emper;
                                string row1 = sum1.ToString("0.00");

                                //Get value before decimal point
                                row1 = row1.Split('.')[0];

                                decimal hash1 = decimal.Parse(row1);
                                decimal hash2 = (hash1) * decimal.Parse(hashValue);
                                HashTotal = HashTotal + hash2;

                                if (empee != 0)
                                { ecount++; }
                                if (emper != 0)
                                { ercount++; }
                            }
                            else
                            {
                                // Other codes use HashRowEPFSOCSO. MBBS passes the row's new IC as
                                // the account value, and other codes pass the employee SOCSO
                                // account number, both with dashes and spaces removed.
                                Dictionary<string, object> param_row2 = new Dictionary<string, object>();
                                param_row2.Add("EMPEE", empee);
                                param_row2.Add("EMPER", emper);
                                if (param["CODE"].ToString() == "MBBS")
                                    param_row2.Add("FUND_AC_NO", !string.IsNullOrEmpty(dr["NEW_IC"].ToString().Trim()) ? dr["NEW_IC"].ToString().Trim().Replace("-", "").Replace(" ", "") : string.Empty);
                                else
                                    param_row2.Add("FUND_AC_NO", !string.IsNullOrEmpty(dr["EMPLOYEE_SOCSO_AC_NO"].ToString().Trim()) ? dr["EMPLOYEE_SOCSO_AC_NO"].ToString().Trim().Replace("-", "").Replace(" ", "") : string.Empty);
                                // CurrentIndex is the row's position in the whole query result,
                                // skipped zero rows included, so the indexes passed for written
                                // rows can have gaps.
                                param_row2.Add("CurrentIndex", dr.Table.Rows.IndexOf(dr) + 1);
                                HashTotal = HashTotal + HashRowEPFSOCSO(param_row2);

                                if (empee != 0)
                                { ecount++; }
                                if (emper != 0)
                                { ercount++; }
                            }
                            #endregion
                            // Every row key is removed before the next iteration so that the Add
                            // calls above never meet a duplicate.
                            param.Remove("EMP_NO");
                            param.Remove("EMP_NAME");
                            param.Remove("IS_SOCSO_OLD");
                            param.Remove("SOCSO_OLD");
                            param.Remove("SOCSO_SSFW");
                            param.Remove("SOCSO_SSN");
                            param.Remove("OLD_IC");
                            param.Remove("NEW_IC");
                            param.Remove("PASSPORT_NO");
                            param.Remove("FUND_AC_NO");
                            param.Remove("NATIONAL_CODE");
                            param.Remove("EMPEE");
                            param.Remove("EMPER");
                            param.Remove("FUND_INITIAL");
                            param.Remove("EMPLOYEE_SOCSO_AC_NO");
                            param.Remove("HIRED_DATE");
                            param.Remove("TERMINATION_DATE");
                            param.Remove("SOCSO_EMP_DATE");
                            param.Remove("SOCSO_EMP_STATUS");
                        }
                    }

                    // The column totals are taken over all rows, including skipped ones. A DBNull
                    // result (empty text) fails TryParse and becomes 0.
                    decimal x = 0;
                    decimal y = 0;
                    Issuccess = decimal.TryParse(dataResult.Compute("SUM(EMPEE)", string.Empty).ToString(), out x);
                    if (!Issuccess)
                        x = 0;
                    Issuccess = decimal.TryParse(dataResult.Compute("SUM(EMPER)", string.Empty).ToString(), out y);
                    if (!Issuccess)
                        y = 0;

                    // RHBBS keeps only the integer part of the hash total and its last 6 digits,
                    // the same as RHBBT.
                    if (param["CODE"].ToString() == "RHBBS")
                    {
                        string row1 = HashTotal.ToString("0.00");

                        //Get value before decimal point
                        row1 = row1.Split('.')[0];

                        //Remove redundant digit if exists, get last 6 digit only
                        if (row1.Length > 6)
                        {
                            row1 = row1.Substring(row1.Length - 6);
                        }

                        HashTotal = decimal.Parse(row1);
                    }

                    param.Add("EeCount", ecount);
                    param.Add("ErCount", ercount);
                    // TOTAL_EMP_EE and TOTAL_EMP_ER hold the raw Compute results, which may be
                    // DBNull. TOTSO is the parsed sum of the two, and Count holds only rows that
                    // were written.
                    param.Add("TOTAL_EMP_EE", dataResult.Compute("SUM(EMPEE)", string.Empty));
                    param.Add("TOTAL_EMP_ER", dataResult.Compute("SUM(EMPER)", string.Empty));
                    param.Add("TOTAL", dataResult.Compute("SUM(TOTAL)", string.Empty));
                    param.Add("TOTSO", x + y);
                    param.Add("Count", count);
                }
            }
            return sb;
        }
             #endregion
             #region EIS

        /// <summary>
        /// This Function Used to get the Result of EIS details.
        /// </summary>
        /// <param name="param">Paramenter for Query</param>
        /// <param name="dtOutDD">Out put Data Rows Collections</param>
        /// <param name="sb">Output String Builder Result</param>
        /// <returns></returns>
        private StringBuilder ProcessDetailEIS(ref Dictionary<string, object> param, DataTable dtOutDD, StringBuilder sb)
        {
            // Filters detail-format rows as in the other methods and needs at least one row whose
            // RECORDTYPE starts with "D".
            using (DataTable dtDetail = (from e in dtOutDD.AsEnumerable()
                                         where (e["RECORDTYPE"].ToString()).Substring(0, 1) == "D"
                                         select e).CopyToDataTable()) //For getting the Details from the out put list
            {
                // The caller's dtOutDD is disposed here as well.
                dtOutDD.Dispose();
                // These keys select the EIS pay codes for the query and are removed straight after
                // it.
                param.Add("PAYCOD_EMP", "EIS_EMP");
                param.Add("TOTAL_PAYCODE", "TOTAL_EIS_WAGE");
                param.Add("PAYCODE_WAGE", "EIS_WAGE");
                param.Add("ZAKAT", string.Empty);
                using (DataTable dataResult = EPFSOCSOZAKATQuery(param)) //Do query for EIS Detail
                {
                    param.Remove("PAYCOD_EMP");
                    param.Remove("TOTAL_PAYCODE");
                    param.Remove("PAYCODE_WAGE");
                    param.Remove("ZAKAT");
                    //EIS Processing
                    HashTotal = 0;
                    int ecount = 0;
                    int ercount = 0;
                    int count = 0;
                    for (int i = 0; i < dataResult.Rows.Count; i++)
                    {
                        DataRow dr = dataResult.Rows[i];
                        // Rows with both shares exactly "0" as text are skipped, as in the SOCSO
                        // method.
                        if (dr["EMPEE"].ToString() != "0" || dr["EMPER"].ToString() != "0")
                        {
                            count++;
                            decimal empee = 0;
                            bool Issuccess = decimal.TryParse(dr["EMPEE"].ToString(), out empee);
                            if (!Issuccess)
                                empee = 0;
                            decimal emper = 0;
                            Issuccess = decimal.TryParse(dr["EMPER"].ToString(), out emper);
                            if (!Issuccess)
                                emper = 0;
                            param.Add("EMP_NO", dr["EMPCODE"].ToString().Trim());
                            param.Add("EMP_NAME", dr["EMP_NAME"].ToString().Trim());
                            param.Add("IS_EIS_OLD", dr["IS_EIS_OLD"].ToString().Trim());
                            param.Add("OLD_IC", dr["OLD_IC"].ToString().Trim());
                            param.Add("NEW_IC", dr["NEW_IC"].ToString().Trim());
                            param.Add("PASSPORT_NO", dr["PASSPORT_NO"].ToString().Trim());
                            param.Add("FUND_AC_NO", dr["FUND_AC_NO"].ToString().Trim());
                            // NATIONAL_CODE is read from the row's NATIONAL column here, not from
                            // a NATIONAL_CODE column as in the SOCSO method.
                            param.Add("NATIONAL_CODE", dr["NATIONAL"].ToString().Trim());
                            
                            param.Add("EMPEE", empee);
                            param.Add("EMPER", emper);
                            
                            param.Add("FUND_INITIAL", dr["FUND_INITIAL"].ToString().Trim());
                            param.Add("EMPLOYEE_SOCSO_AC_NO", dr["EMPLOYEE_SOCSO_AC_NO"].ToString().Trim());
                            param.Add("HIRED_DATE", dr["HIRED_DATE"].ToString());
                            param.Add("TERMINATION_DATE", dr["TERMINATION_DATE"].ToString());
                            // A per-row TOTSO (employee plus employer share) is given to the
                            // formula, for example 7.90 + 7.90 = 15.80. It must be removed below
                            // before the file-level TOTSO is added after the loop.
                            param.Add("TOTSO", (empee + emper));

                            param.Add("SOCSO_EMP_STATUS", dr["SOCSO_EMP_STATUS"].ToString());
                            param.Add("SOCSO_EMP_DATE", dr["EMPLOYMENTDATE"].ToString());

                            // On an "error" text at the start of the builder, the method returns
                            // at once with this row's keys still in param. No bank-specific
                            // trailing-character removal applies to EIS.
                            sb = GetFormulaCode(param, dtDetail, sb);
                            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
                            {
                                return sb;
                            }
                            sb.Append(Environment.NewLine);

                            // The row keys are removed before the hash step, which reads only from
                            // dr and the parsed shares.
                            param.Remove("EMP_NO");
                            param.Remove("EMP_NAME");
                            param.Remove("IS_EIS_OLD");
                            param.Remove("OLD_IC");
                            param.Remove("NEW_IC");
                            param.Remove("PASSPORT_NO");
                            param.Remove("FUND_AC_NO");
                            param.Remove("NATIONAL_CODE");
                            param.Remove("EMPEE");
                            param.Remove("EMPER");
                            param.Remove("FUND_INITIAL");
                            param.Remove("EMPLOYEE_SOCSO_AC_NO");
                            param.Remove("HIRED_DATE");
                            param.Remove("TERMINATION_DATE");
                            param.Remove("TOTSO");
                            param.Remove("SOCSO_EMP_STATUS");
                            param.Remove("SOCSO_EMP_DATE");
                            #region Hash Total

                            // The EIS hash always uses HashRowEPFSOCSO with the employee SOCSO
                            // account number and the 1-based position in the full result, with no
                            // branch by bank code.
                            Dictionary<string, object> param_row2 = new Dictionary<string, object>();
                            param_row2.Add("EMPEE", empee);
                            param_row2.Add("EMPER", emper);
                            param_row2.Add("FUND_AC_NO", !string.IsNullOrEmpty(dr["EMPLOYEE_SOCSO_AC_NO"].ToString().Trim()) ? dr["EMPLOYEE_SOCSO_AC_NO"].ToString().Trim().Replace("-", "").Replace(" ", "") : string.Empty);
                            param_row2.Add("CurrentIndex", dr.Table.Rows.IndexOf(dr) + 1);
                            HashTotal = HashTotal + HashRowEPFSOCSO(param_row2);

                            if (empee != 0)
                            { ecount++; }
                            if (emper != 0)
                            { ercount++; }
                            #endregion
                        }
                    }
                    // Each column sum is computed twice: once to test for empty text (DBNull) and
                    // once to parse. An empty sum counts as 0.
                    decimal x = string.IsNullOrEmpty(dataResult.Compute("SUM(EMPEE)", string.Empty).ToString()) ? 0 : decimal.Parse(dataResult.Compute("SUM(EMPEE)", string.Empty).ToString());
                    decimal y = string.IsNullOrEmpty(dataResult.Compute("SUM(EMPER)", string.Empty).ToString()) ? 0 : decimal.Parse(dataResult.Compute("SUM(EMPER)", string.Empty).ToString());
                    // TOTSO here is the file-wide sum of both shares, and Count holds only the
                    // rows written.
                    param.Add("EeCount", ecount);
                    param.Add("ErCount", ercount);
                    param.Add("TOTAL_EMP_EE", dataResult.Compute("SUM(EMPEE)", string.Empty));
                    param.Add("TOTAL_EMP_ER", dataResult.Compute("SUM(EMPER)", string.Empty));
                    param.Add("TOTAL", dataResult.Compute("SUM(TOTAL)", string.Empty));
                    param.Add("TOTSO", x + y);
                    param.Add("Count", count);
                }
            }
            return sb;
        }
        #endregion EIS
        #region ZAKAT

        /// <summary>
        /// This Function Used to get the Result of ZAKAT details.
        /// </summary>
        /// <param name="param">Paramenter for Query</param>
        /// <param name="dtOutDD">Out put Data Rows Collections</param>
        /// <param name="sb">Output String Builder Result</param>
        /// <returns></returns>
        private StringBuilder ProcessDetailZAKAT(ref Dictionary<string, object> param, DataTable dtOutDD, StringBuilder sb)
        {
            // Filters detail-format rows as in the other methods, with the same need for at least
            // one such row.
            using (DataTable dtDetail = (from e in dtOutDD.AsEnumerable()
                                         where (e["RECORDTYPE"].ToString()).Substring(0, 1) == "D"
                                         select e).CopyToDataTable()) //For getting the Details from the out put list
            {
                // The caller's dtOutDD is disposed here as well.
                dtOutDD.Dispose();
                // The three pay-code keys are blank for ZAKAT, and the ZAKAT key takes its value
                // from param["ZAKAT_CODE"], so that key must already be in param.
                param.Add("PAYCOD_EMP", string.Empty);
                param.Add("TOTAL_PAYCODE", string.Empty);
                param.Add("PAYCODE_WAGE", string.Empty);
                param.Add("ZAKAT", param["ZAKAT_CODE"].ToString());
                using (DataTable dataResult = EPFSOCSOZAKATQuery(param)) //Do query for ZAKAT Detail
                {
                    param.Remove("PAYCOD_EMP");
                    param.Remove("TOTAL_PAYCODE");
                    param.Remove("PAYCODE_WAGE");
                    param.Remove("ZAKAT");
                    //ZAKAT Processing
                    HashTotal = 0;
                    // count holds the number of rows written, that is, rows with a non-zero
                    // amount.
                    int count = 0;
                    for (int i = 0; i < dataResult.Rows.Count; i++)
                    {
                        DataRow dr = dataResult.Rows[i];
                        // A row is skipped only when its ZAKATAMT text is exactly "0". The text is
                        // passed on unparsed.
                        if (dr["ZAKATAMT"].ToString() != "0")
                        {
                            param.Add("IS_SOCSO_OLD", dr["IS_SOCSO_OLD"].ToString().Trim());
                            param.Add("EMP_NO", dr["EMPCODE"].ToString().Trim());
                            param.Add("EMP_NAME", dr["EMP_NAME"].ToString().Trim());
                            param.Add("OLD_IC", dr["OLD_IC"].ToString().Trim());
                            param.Add("NEW_IC", dr["NEW_IC"].ToString().Trim());
                            param.Add("PASSPORT_NO", dr["PASSPORT_NO"].ToString().Trim());
                            param.Add("ZAKATAMT", dr["ZAKATAMT"].ToString());
                            param.Add("ISMALAYSIAN", dr["ISMALAYSIAN"].ToString());
                            // HASH_NEW_IC starts empty and stays in param through GetFormulaCode.
                            // The MBBRCZ hash below reads whatever value it holds after that call,
                            // and it is removed only after that read.
                            param.Add("HASH_NEW_IC", "");
                            sb = GetFormulaCode(param, dtDetail, sb);
                            // On an early error return, this row's keys, HASH_NEW_IC included,
                            // remain in param.
                            if (!string.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == "error")
                            {
                                return sb;
                            }

                            sb.Append(Environment.NewLine);
                            param.Remove("IS_SOCSO_OLD");
                            param.Remove("EMP_NO");
                            param.Remove("EMP_NAME");
                            param.Remove("OLD_IC");
                            param.Remove("NEW_IC");
                            param.Remove("PASSPORT_NO");
                            param.Remove("ZAKATAMT");
                            param.Remove("ISMALAYSIAN");
                            #region Hash Total

                            // HashRowZAKAT gets the employee code, amount, an IC value, the
                            // 1-based row position and the bank code.
                            Dictionary<string, object> param_row2 = new Dictionary<string, object>();
                            param_row2.Add("EMP_NO", dr["EMPCODE"].ToString().Trim());
                            param_row2.Add("ZAKATAMT", dr["ZAKATAMT"].ToString().Trim());
                            // MBBRCZ takes the IC from param["HASH_NEW_IC"] and strips whitespace
                            // runs, "-", "/", "." and ",". Other codes use the row's new IC with
                            // dashes and spaces removed.
                            if (param["CODE"].ToString() == "MBBRCZ")
                                param_row2.Add("NEW_IC", RemovespecicCharacters(param["HASH_NEW_IC"].ToString(), @"\s+|-|/|\.|,")); //(for differnet type IC)
                            else
                                param_row2.Add("NEW_IC", dr["NEW_IC"].ToString().Trim().Replace("-", "").Replace(" ", "")); //For other banks
                            param_row2.Add("CurrentIndex", dr.Table.Rows.IndexOf(dr) + 1);
                            param_row2.Add("CODE", param["CODE"].ToString()); //For other banks same role with FUnd AC NO for EPF and SOCSO
                            // HASH_NEW_IC is removed only now, after its value has been read, so
                            // the next row can add it again.
                            param.Remove("HASH_NEW_IC");
                            HashTotal = HashTotal + HashRowZAKAT(param_row2);

                            #endregion

                            count++;
                        }
                    }

                    // MBBRCZ adds a check value from the company zakat number: at most its first
                    // 13 characters after Removepunctuation. Each digit d adds 2 × d, and
                    // non-digits are skipped. The sum is added to HashTotal and the result is
                    // doubled. Example: "1203" gives 2 + 4 + 0 + 6 = 12, so a HashTotal of 500
                    // becomes (500 + 12) × 2 = 1024.
                    if (param["CODE"].ToString() == "MBBRCZ")
                    {
                        // CZAKAT_NO must be present in param for MBBRCZ; it is read without a key
                        // check.
                        string CZAKAT_NO = Removepunctuation(param["CZAKAT_NO"].ToString().Trim());
                        if (CZAKAT_NO.Length > 13)
                        {
                            CZAKAT_NO = CZAKAT_NO.Substring(0, 13);
                        }
                        char[] chararr3 = CZAKAT_NO.ToCharArray();
                        int lvl12 = 0;
                        for (int j = 0; j < chararr3.Length; j++)
                        {
                            if (char.IsDigit(chararr3[j]))
                            {
                                int hldVari = int.Parse(chararr3[j].ToString()) * 2;
                                string hldVarb = hldVari.ToString();
                                lvl12 = lvl12 + int.Parse(hldVarb);
                            }
                        }
                        HashTotal = (HashTotal + lvl12) * 2;
                    }

                    // TOTAL is the raw sum of ZAKATAMT over all result rows (it may be DBNull),
                    // while Count holds only the rows written.
                    param.Add("TOTAL", dataResult.Compute("SUM(ZAKATAMT)", string.Empty));
                    param.Add("Count", count);
                }
            }
            return sb;
        }
        #endregion ZAKAT
    }
}
