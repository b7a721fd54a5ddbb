/*
 * Builds the detail section of payroll bank and contribution submission files as text in a
 * StringBuilder. Each of the three methods works the same way. It cuts the file-format table down
 * to its detail field definitions and queries the employee rows. For each row it loads the row's
 * values into the shared param dictionary, calls GetFormulaCode to append one formatted line, and
 * then removes those keys. Because keys go in with Dictionary.Add, which throws on an existing
 * key, the remove step of each iteration must match its add step. Totals are left in param (Count,
 * TotalAmount, NRN2, CRD) or in the fields HashTotal and totalCRD, and builder text starting with
 * "error" stops processing.
 */
using DataAccess;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class BankSubmissionBAL : BaseBAL, EpayrollServiceLibrary.IBankSubmissionBAL
    {        
        #region IBG

        /// <summary>
        /// Writes one detail line per employee for the IBG bank code in param["CODE"], adds Count
        /// and TotalAmount to param, and updates HashTotal. The HSBC and RHBB codes also get
        /// placeholder or checksum handling after the loop.
        /// </summary>
        private StringBuilder ProcessDetailIBG(ref Dictionary<string, object> param, DataTable dtFormat, StringBuilder sb)
        {           
            // Detail fields are the format rows whose FIELDTYPE starts with "D", so every
            // FIELDTYPE must be at least one character long or Substring throws.
            EnumerableRowCollection<DataRow> row = dtFormat.AsEnumerable().Where(x => x["FIELDTYPE"].ToString().Substring(0, 1) == "D");
            decimal? dAmount = null;

            // Returning here also skips the totals step, so param gets neither Count nor
            // TotalAmount.
            if (row.Count() == 0) return sb;                          //if File Format only have header and footer

            DataTable dtDetails = row.CopyToDataTable();                                   //copy only detail field record from format

            dtFormat.Dispose();                                                      //cleanup

            // For a code that no branch below lists, this table stays empty, so the loop writes
            // nothing and Count and TotalAmount both end up 0.
            DataTable dt = new DataTable();

            // Only these four codes use IBG_MAYBANK_Query, and this is the only branch that sets
            // totalCRD.
            if (param["CODE"].ToString() == "MAYBANK" || param["CODE"].ToString() == "MBBRC" || param["CODE"].ToString() == "UOB" || param["CODE"].ToString() == "MBBMAS")
            {              
                BankSubmissionDAL dalBankSubmission1 = new BankSubmissionDAL();
                DataTable dtOUT = dalBankSubmission1.Get_OUTDSK_IBG_H_By_Code(zo, param);

                // Any error message from the header lookup aborts the whole file with an exception
                // rather than returning error text.
                if (!string.IsNullOrEmpty(zo.ErrMsg)) throw new Exception(zo.ErrMsg);

                if (dtOUT != null && dtOUT.Rows.Count != 0)
                {
                    // Only the first header row's group is used. Add throws if IBG_BANK_GROUP is
                    // already in param, so the caller must not supply it.
                    param.Add("IBG_BANK_GROUP", dtOUT.Rows[0]["IBG_BANK_GROUP"].ToString().Trim());
                }

                dt = IBG_MAYBANK_Query(param);

                // Compute returns DBNull when no row has a NETT_WAGE, and then totalCRD keeps the
                // value it had before.
                object iValue = dt.Compute("SUM(NETT_WAGE)", string.Empty);
                if (iValue != DBNull.Value)
                {
                    dAmount = Convert.ToDecimal(iValue);
                    totalCRD = dAmount.Value;
                }
            }
            else if (param["CODE"].ToString() == "PBBI" || param["CODE"].ToString() == "PBECPWN" || param["CODE"].ToString() == "SMBC" || param["CODE"].ToString() == "RHBSMART" || param["CODE"].ToString() == "HSBC")
            {
                BankSubmissionDAL dalBankSubmission1 = new BankSubmissionDAL();
                DataTable dtOUT = dalBankSubmission1.Get_OUTDSK_IBG_H_By_Code(zo, param);

                if (!string.IsNullOrEmpty(zo.ErrMsg)) throw new Exception(zo.ErrMsg);

                if (dtOUT != null && dtOUT.Rows.Count != 0)
                {
                    param.Add("IBG_BANK_GROUP", dtOUT.Rows[0]["IBG_BANK_GROUP"].ToString().Trim());
                }               

                dt = IBG_Details_Query(param);
            }
            else if (param["CODE"].ToString() == "PBECPBP")
            {

                BankSubmissionDAL dalBankSubmission1 = new BankSubmissionDAL();
                DataTable dtOUT = dalBankSubmission1.Get_OUTDSK_IBG_H_By_Code(zo, param);

                if (!string.IsNullOrEmpty(zo.ErrMsg)) throw new Exception(zo.ErrMsg);

                if (dtOUT != null && dtOUT.Rows.Count != 0)
                {
                    param.Add("IBG_BANK_GROUP", dtOUT.Rows[0]["IBG_BANK_GROUP"].ToString().Trim());
                }

                dt = IBG_Details_Query(param);
            }
            else if (param["CODE"].ToString() == "SCB_NIC" || param["CODE"].ToString() == "SCB_PAY")
            {                                             
                {

                    BankSubmissionDAL dalBankSubmission1 = new BankSubmissionDAL();
                    DataTable dtOUT = dalBankSubmission1.Get_OUTDSK_IBG_H_By_Code(zo, param);

                    if (!string.IsNullOrEmpty(zo.ErrMsg)) throw new Exception(zo.ErrMsg);

                    if (dtOUT != null && dtOUT.Rows.Count != 0)
                    {                        
                        param.Add("IBG_BANK_GROUP", dtOUT.Rows[0]["IBG_BANK_GROUP"].ToString().Trim());
                    }

                    dt = IBG_Details_Query(param);
                }
            }

            else if (param["CODE"].ToString() == "CIMB_PNE")
            {

                BankSubmissionDAL dalBankSubmission1 = new BankSubmissionDAL();
                DataTable dtOUT = dalBankSubmission1.Get_OUTDSK_IBG_H_By_Code(zo, param);

                if (!string.IsNullOrEmpty(zo.ErrMsg)) throw new Exception(zo.ErrMsg);

                if (dtOUT != null && dtOUT.Rows.Count != 0)
                {                    
                    param.Add("IBG_BANK_GROUP", dtOUT.Rows[0]["IBG_BANK_GROUP"].ToString().Trim());
                }

                dt = IBG_Details_Query(param);
            }
            else if (param["CODE"].ToString() == "UOB_UIEI" || param["CODE"].ToString() == "RHBB" || param["CODE"].ToString() == "DEUCSV8" || param["CODE"].ToString() == "DEUCSV67" || param["CODE"].ToString() == "DEUCSV8VAL" || param["CODE"].ToString() == "BOAE" || param["CODE"].ToString() == "JPMORGAN_TXT" || param["CODE"].ToString() == "BOT" || param["CODE"].ToString() == "CITIBANK" || param["CODE"].ToString() == "CITIBNK2" || param["CODE"].ToString() == "ALLIANBZ" || param["CODE"].ToString() == "AFFINMAX" || param["CODE"].ToString() == "HSBCHUB")
            {
                BankSubmissionDAL dalBankSubmission1 = new BankSubmissionDAL();
                DataTable dtOUT = dalBankSubmission1.Get_OUTDSK_IBG_H_By_Code(zo, param);

                if (!string.IsNullOrEmpty(zo.ErrMsg)) throw new Exception(zo.ErrMsg);

                if (dtOUT != null && dtOUT.Rows.Count != 0)
                {
                    param.Add("IBG_BANK_GROUP", dtOUT.Rows[0]["IBG_BANK_GROUP"].ToString().Trim());
                    
                }

                dt = IBG_Details_Query(param);
            }
            else if (param["CODE"].ToString() == "AMB_NPS")
            {
                // AMB_NPS skips the header lookup, so IBG_BANK_GROUP is never added for it.
                dt = IBG_Details_Query(param);
            }

            else
            {
                // HashTotal is reset only for unlisted codes. For listed codes the row hashes
                // below add to whatever value the field held on entry.
                HashTotal = 0;
            }
            
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];

                // CompanyName is overwritten per row only when the caller already put the key in
                // param, and the row must have a CompanyNames column.
                if (param.ContainsKey("CompanyName")) param["CompanyName"] = dr["CompanyNames"].ToString().Trim();

                // These keys are removed at the end of each iteration; otherwise the next row's
                // Add would throw.
                param.Add("EMPCODE", dr["EMPCODE"].ToString().Trim());
                param.Add("EMP_NAME", dr["EMP_NAME"].ToString().Trim());

                // Both branches add NETT_WAGE, and MAYBANK additionally adds IS_DEFAULT, which is
                // removed further down.
                if (param["CODE"].ToString() == "MAYBANK")
                {
                    param.Add("NETT_WAGE", dr["NETT_WAGE"].ToString().Trim());//D

                    param.Add("IS_DEFAULT", dr["IS_DEFAULT"].ToString().Trim());//F
                }
                else
                {
                    param.Add("NETT_WAGE", dr["NETT_WAGE"].ToString().Trim());
                }

                // When IS_CLAIM_GIRO is present PERCENT is not added, and the matching removal
                // list further down leaves PERCENT out.
                if (param.ContainsKey("IS_CLAIM_GIRO"))
                {
                }
                else
                {
                    param.Add("PERCENT", dr["PERCENT"].ToString());
                }

                param.Add("BANK_ID", dr["BANK_ID"].ToString().Trim());
                param.Add("BANK_CODE", dr["BANK_CODE"].ToString().Trim());

                param.Add("BANK_AC_NO", dr["BANK_AC_NO"].ToString().Trim());

                param.Add("BANK_BRANCH", dr["BANK_BRANCH"].ToString().Trim());

                param.Add("FUND_AC_NO", dr["FUND_AC_NO"].ToString().Trim());

                // Only MBBMAS rows carry IBG_BANKCODE. It is removed separately after the line is
                // written.
                if (param["CODE"].ToString() == "MBBMAS")
                {
                    param.Add("IBG_BANKCODE", dr["IBG_BANKCODE"].ToString().Trim());//H
                }

                param.Add("NEW_IC", dr["NEW_IC"].ToString().Trim());//I

                param.Add("OLD_IC", dr["OLD_IC"].ToString().Trim());//J

                param.Add("PASSPORT_NO", dr["PASSPORT_NO"].ToString().Trim());//K

                param.Add("BENEFICIARY_NO", dr["BENEFICIARY_NO"].ToString().Trim());//L

                // RHBB gets the row's ID_TYPE under BNK_IDTYPE, in addition to the IDTYPE key that
                // every code gets below.
                if (param["CODE"].ToString() == "RHBB")
                {
                    param.Add("BNK_IDTYPE", dr["ID_TYPE"].ToString().Trim());
                }

                param.Add("IS_BNK_OLD", dr["IS_BNK_OLD"].ToString().Trim());//M

                param.Add("MOBILE_PHONE", dr["MOBILE_PHONE"].ToString().Trim());//N

                param.Add("EMAIL_AC_NO", dr["EMAIL_AC_NO"].ToString().Trim());//O

                param.Add("IBG_ROUTE_CODE", dr["IBG_ROUTE_CODE"].ToString().Trim());//P

                // Ucount is a 1-based running number, so the third row written gets 3.
                if (param["CODE"].ToString() == "RHBB")
                {
                    param.Add("Ucount", i + 1);
                }
                else if (param["CODE"].ToString() == "UOB_UIEI")
                {
                    // The status maps "T" to "Y", and "F" or blank to "N". Any other nonblank
                    // value adds no BankResident key, so the formula sees none for that row.
                    if (!String.IsNullOrEmpty(dr["BANKRESIDENTSTATUS"].ToString().Trim()))
                    {
                        if (dr["BANKRESIDENTSTATUS"].ToString().Trim() == "T")
                        {
                            param.Add("BankResident", "Y");
                        }
                        else if (dr["BANKRESIDENTSTATUS"].ToString().Trim() == "F")
                        {
                            param.Add("BankResident", "N");
                        }
                    }
                    else
                    {
                        param.Add("BankResident", "N");
                    }

                    param.Add("CP39Country", dr["CP39_COUNTRY_CODE"].ToString().Trim());
                    // The net wage is exposed a second time under its own key for UOB_UIEI
                    // formulas.
                    param.Add("UOB_NETT_WAGE", dr["NETT_WAGE"].ToString().Trim());

                }
                else if (param["CODE"].ToString() == "BOAE")
                {
                    param.Add("BANKNAME", dr["BANKNAME"].ToString().Trim());//S


                    // Same T/F/blank mapping as UOB_UIEI, alongside the BANKNAME key added just
                    // above.
                    if (!String.IsNullOrEmpty(dr["BANKRESIDENTSTATUS"].ToString().Trim()))
                    {
                        if (dr["BANKRESIDENTSTATUS"].ToString().Trim() == "T")
                        {
                            param.Add("BankResident", "Y");
                        }
                        else if (dr["BANKRESIDENTSTATUS"].ToString().Trim() == "F")
                        {
                            param.Add("BankResident", "N");
                        }
                    }
                    else
                    {
                        param.Add("BankResident", "N");
                    }
                }
                else if (param["CODE"].ToString() == "JPMORGAN_TXT")
                {

                    // Same resident-status mapping as UOB_UIEI, with no other extra keys.
                    if (!String.IsNullOrEmpty(dr["BANKRESIDENTSTATUS"].ToString().Trim()))
                    {
                        if (dr["BANKRESIDENTSTATUS"].ToString().Trim() == "T")
                        {
                            param.Add("BankResident", "Y");
                        }
                        else if (dr["BANKRESIDENTSTATUS"].ToString().Trim() == "F")
                        {
                            param.Add("BankResident", "N");
                        }
                    }
                    else
                    {
                        param.Add("BankResident", "N");
                    }
                }
                else if (param["CODE"].ToString() == "AFFINMAX")
                {
                    // Same resident-status mapping as UOB_UIEI, plus the CP39 country code.
                    if (!String.IsNullOrEmpty(dr["BANKRESIDENTSTATUS"].ToString().Trim()))
                    {
                        if (dr["BANKRESIDENTSTATUS"].ToString().Trim() == "T")
                        {
                            param.Add("BankResident", "Y");
                        }
                        else if (dr["BANKRESIDENTSTATUS"].ToString().Trim() == "F")
                        {
                            param.Add("BankResident", "N");
                        }
                    }
                    else
                    {
                        param.Add("BankResident", "N");
                    }

                    param.Add("CP39Country", dr["CP39_COUNTRY_CODE"].ToString().Trim());
                    
                }
                else if (param["CODE"].ToString() == "AMB_NPS")
                {

                    if (!String.IsNullOrEmpty(dr["BANKRESIDENTSTATUS"].ToString().Trim()))
                    {

                        // Here the field gets "R" for residents rather than the "Y" used by the
                        // other codes.
                        if (dr["BANKRESIDENTSTATUS"].ToString().Trim() == "T")
                        {
                            bankResident = "R";
                        }
                        else if (dr["BANKRESIDENTSTATUS"].ToString().Trim() == "F")
                        {
                            bankResident = "N";
                        }
                    }
                    else
                    {
                        // For AMB_NPS a nonblank status sets the bankResident field, while a blank
                        // one adds BankResident to param. The field is not cleared after each row,
                        // while the param key is removed after each row.
                        param.Add("BankResident", "N");
                    }
                }
                else if (param["CODE"].ToString() == "DEUCSV67")
                {
                    param.Add("BANKNAME", dr["BANKNAME"].ToString().Trim());//S
                }

                // IDTYPE is added for every code and is in both removal lists below.
                param.Add("IDTYPE", dr["ID_TYPE"].ToString().Trim());//R


                // RHBB uses numeric resident codes: "T" gives "1", and "F" or blank gives "2".
                // This is done here because the RHBB branch of the chain above only sets Ucount.
                if (param["CODE"].ToString() == "RHBB")
                {
                    if (!String.IsNullOrEmpty(dr["BANKRESIDENTSTATUS"].ToString().Trim()))
                    {
                        if (dr["BANKRESIDENTSTATUS"].ToString().Trim() == "T")
                        {
                            param.Add("BankResident", "1");
                        }
                        else if (dr["BANKRESIDENTSTATUS"].ToString().Trim() == "F")
                        {
                            param.Add("BankResident", "2");
                        }
                    }
                    else
                    {
                        param.Add("BankResident", "2");
                    }

                }

                if (param["CODE"].ToString() == "AMB_NPS")
                {
                    // The payment mode is worked out per row from that row's bank id and kept in a
                    // field rather than in param.
                    tempPayMode = ReturnPaymentModeBasedOnBankID(dr["BANK_ID"].ToString().Trim(), param);
                }

                // Appends this row's detail line, built from the "D" fields and the values
                // currently in param.
                sb = GetFormulaCode(param, dtDetails, sb);

                //Citibank split 'W'
                if (param["CODE"].ToString() == "CITIBANK" || param["CODE"].ToString() == "CITIBNK2")
                {
                    // For Citibank codes the format must contain "W" fields, because
                    // CopyToDataTable throws on an empty sequence. param must also hold IDCheck,
                    // and the extra line is written only when it is "Y".
                    EnumerableRowCollection<DataRow> row1 = dtFormat.AsEnumerable().Where(x => x["FIELDTYPE"].ToString().Substring(0, 1) == "W");
                    DataTable dtw = row1.CopyToDataTable();
                    if (param["IDCheck"].ToString() == "Y")
                    {
                        sb.Append(Environment.NewLine);
                        sb = GetFormulaCode(param, dtw, sb);
                    }
                }

                //Bank of Tokyo
                if (param["CODE"].ToString() == "BOT")
                {
                    // BOT writes two more lines per employee, first the "B" fields and then the
                    // "C" fields. The format must contain both types or CopyToDataTable throws.
                    EnumerableRowCollection<DataRow> row1 = dtFormat.AsEnumerable().Where(x => x["FIELDTYPE"].ToString().Substring(0, 1) == "B");
                    DataTable dt0 = row1.CopyToDataTable();
                    sb.Append(Environment.NewLine);
                    sb = GetFormulaCode(param, dt0, sb);

                    EnumerableRowCollection<DataRow> row2 = dtFormat.AsEnumerable().Where(x => x["FIELDTYPE"].ToString().Substring(0, 1) == "C");
                    DataTable dt1 = row2.CopyToDataTable();
                    sb.Append(Environment.NewLine);
                    sb = GetFormulaCode(param, dt1, sb);
                }

                // An early return leaves this row's keys in param and skips Count, TotalAmount and
                // the checksum steps.
                if (!String.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == ("error")) return sb; //check if error occured for formula , no need to continue              

                sb.Append(Environment.NewLine);
                if (param.ContainsKey("IS_CLAIM_GIRO"))
                {
                    // This list matches the keys added above for every code; code-specific extras
                    // are removed just below.
                    ParamRemove(param, "EMPCODE,EMP_NAME,NETT_WAGE,BANK_ID,BANK_CODE,BANK_AC_NO,FUND_AC_NO,NEW_IC,OLD_IC,PASSPORT_NO,BENEFICIARY_NO,IS_BNK_OLD,IBG_ROUTE_CODE,BANK_BRANCH,MOBILE_PHONE,EMAIL_AC_NO,IDTYPE".Split(','));
                }
                else
                {
                    ParamRemove(param, "EMPCODE,EMP_NAME,NETT_WAGE,PERCENT,BANK_ID,BANK_CODE,BANK_AC_NO,FUND_AC_NO,NEW_IC,OLD_IC,PASSPORT_NO,BENEFICIARY_NO,IS_BNK_OLD,IBG_ROUTE_CODE,BANK_BRANCH,MOBILE_PHONE,EMAIL_AC_NO,IDTYPE".Split(','));
                }

                // Removing a key that was never added, such as BankResident for an AMB_NPS row
                // with a nonblank status, just returns false from Remove.
                if (param["CODE"].ToString() == "RHBB")
                {
                    param.Remove("Ucount");
                    param.Remove("BNK_IDTYPE");
                    param.Remove("BankResident");
                }
                else if (param["CODE"].ToString() == "UOB_UIEI")
                {
                    param.Remove("BankResident");
                    param.Remove("CP39Country");
                    param.Remove("UOB_NETT_WAGE");
                }
                else if (param["CODE"].ToString() == "DEUCSV67")
                {
                    param.Remove("BANKNAME");
                }


                if (param["CODE"].ToString() == "MBBMAS")
                {
                    param.Remove("IBG_BANKCODE");
                }

                if (param["CODE"].ToString() == "MAYBANK")
                {
                    param.Remove("IS_DEFAULT");
                }

                else if (param["CODE"].ToString() == "BOAE")
                {
                    param.Remove("BankResident");
                    param.Remove("BANKNAME");
                }

                else if (param["CODE"].ToString() == "JPMORGAN_TXT" || param["CODE"].ToString() == "AMB_NPS")
                {
                    param.Remove("BankResident");
                }
                else if (param["CODE"].ToString() == "AFFINMAX")
                {
                    param.Remove("BankResident");
                    param.Remove("CP39Country");
                }

                // A blank NETT_WAGE counts as 0 for the hash. Any nonblank value must parse as a
                // decimal or the loop throws.
                decimal Amount = string.IsNullOrEmpty(dr["NETT_WAGE"].ToString()) ? 0 : decimal.Parse(dr["NETT_WAGE"].ToString());

                Dictionary<string, object> param1 = new Dictionary<string, object>();
                param1.Add("EMPEE", Amount);
                // In param1, FUND_AC_NO holds the employee's bank account number with hyphens and
                // spaces stripped, so "12-3456 7890" becomes "1234567890".
                param1.Add("FUND_AC_NO", dr["BANK_AC_NO"].ToString().Trim().Replace("-", "").Replace(" ", ""));
                // This is the row's 1-based position in dt, the same as i + 1.
                param1.Add("CurrentIndex", dr.Table.Rows.IndexOf(dr) + 1);   

                if (param["CODE"].ToString() == "RHBB")
                {
                    // The RHBB row hash is the whole-number part of the amount times the last six
                    // digits of the account. For example, 1234.56 and "1234567890" give 1234 ×
                    // 567890 = 700776260.
                    string amountResult = Amount.ToString().Split('.')[0];
                    string acctResult = dr["BANK_AC_NO"].ToString().Trim().Replace("-", "").Replace(" ", "");
                    double total = 0;
                    string amtstring = string.Empty;

                    acctResult = Removepunctuation(acctResult);
                    // The account is cut to 20 characters before non-digits are dropped, then only
                    // its last six digits are kept. An account with no digits becomes "0", giving
                    // a row hash of 0.
                    if (acctResult.Length > 20)
                        acctResult = acctResult.Substring(0, 20);

                    acctResult = RemoveNonDigit(acctResult);

                    if (acctResult.Length > 6)
                        acctResult = acctResult.Substring(acctResult.Length - 6);
                    else if (acctResult.Length == 0)
                        acctResult = "0";

                    total = Convert.ToDouble(amountResult) * Convert.ToDouble(acctResult);

                    HashTotal = HashTotal + Convert.ToDecimal(total);
                }
                else
                {
                    // All other codes get their row hash from HashRowSALARY using the amount,
                    // account and position in param1.
                    HashTotal = HashTotal + HashRowSALARY(param1);
                }
            }
            
            dtDetails.Dispose();

            //Total
            param.Add("Count", dt.Rows.Count);
            // AMB_NPS gets no TotalAmount key, so any later step reading param["TotalAmount"] must
            // not run for that code.
            if (param["CODE"].ToString() != "AMB_NPS")
            {
                // SUM over an empty table would give DBNull, so 0 is used when there are no rows.
                param.Add("TotalAmount", dt.Rows.Count == 0 ? (object)0 : dt.Compute("SUM(NETT_WAGE)", string.Empty));
            }

            dt.Dispose();

            if (param["CODE"].ToString() == "HSBC")
            {
                // HSBC totals are filled into placeholders already written into the detail text,
                // because they are only known after the loop.
                sb.Replace("#TransactionAmount#", param["TotalAmount"].ToString());
                int count = 0;
                int.TryParse(param["Count"].ToString(), out count);
                // The range runs from 0 to the end of the first placeholder (13 is its length), so
                // only that one gets Count + 2. With 5 rows the first placeholder becomes "7" and
                // every later one "5".
                sb.Replace("#RecordCount#", (count + 2).ToString(), 0, sb.ToString().IndexOf("#RecordCount#") + 13);
                sb.Replace("#RecordCount#", param["Count"].ToString());
            }
            else if (param["CODE"].ToString() == "RHBB")
            {
                //RHBB checksum
                string amountResult = string.Empty;
                double total = 0;
                // RHBB checksum: (HashTotal × 24 + 2994) / 285, keeping the whole-number part. For
                // example, 700776260 gives 16818633234 / 285 = 59012748.19…, so HashTotal becomes
                // 59012748.
                total = Convert.ToDouble(HashTotal) * 24 + 2994;
                total = total / 285;
                amountResult = total.ToString().Split('.')[0];
                HashTotal =  Convert.ToDecimal(amountResult); 
            }

            return sb;
        }
        #endregion

        #region EONS
        /// <summary>
        /// Writes one detail line per employee for the SOCSO contribution file. It runs EONSQuery
        /// with SOCSO-specific paycode keys that are removed again straight after the query.
        /// </summary>
        private StringBuilder ProcessDetailEONS(ref Dictionary<string, object> param, DataTable dtFormat, StringBuilder sb)
        {
            // Detail fields here are picked by RECORDTYPE falling from "D01" to "D99" in string
            // comparison, so "D05" is included and "H01" is not.
            EnumerableRowCollection<DataRow> row = dtFormat.AsEnumerable().Where(x => x["RECORDTYPE"].ToString().CompareTo("D01") >= 0 && x["RECORDTYPE"].ToString().CompareTo("D99") <= 0);

            if (row.Count() == 0) return sb;                          //if File Format only have header and footer
            DataTable dtDetails = row.CopyToDataTable();                                   //copy only detail field record from format
            dtFormat.Dispose();                                                      //cleanup

            // These four Adds throw if the caller's param already holds any of the keys.
            param.Add("PAYCOD_EMP", "SOCSO_EMP");//With Employee                                       //Param for DAL, to determine which paycode and paycode for EF
            param.Add("TOTAL_PAYCODE", "TOTAL_SOCSO_WAGE");                         //Param for DAL, to determine which paycode for Wages
            param.Add("PAYCODE_WAGE", "SOCSO_WAGE");                                //Param for DAL to determine which Paycode to display Wage
            param.Add("ZAKAT", string.Empty);
            DataTable dtProcess = EONSQuery(param);

            param.Remove("PAYCOD_EMP");                                             //after fetch data from DAL, remove to prevent affect other Bank
            param.Remove("TOTAL_PAYCODE");
            param.Remove("PAYCODE_WAGE");
            param.Remove("ZAKAT");

            // HashTotal is cleared here and nothing in this method adds to it, so it stays 0 after
            // an EONS detail run.
            HashTotal = 0;

            for (int i = 0; i < dtProcess.Rows.Count; i++)
            {
                DataRow dr = dtProcess.Rows[i];
                // The employee code goes in under EMP_NO, not the EMPCODE key used by the IBG
                // method.
                param.Add("EMP_NO", dr["EMPCODE"].ToString().Trim());
                param.Add("EMP_NAME", dr["EMP_NAME"].ToString().Trim());
                param.Add("IS_SOCSO_OLD", dr["IS_SOCSO_OLD"].ToString().Trim());
                param.Add("SOCSO_SSFW", dr["SOCSO_SSFW"].ToString().Trim());
                param.Add("SOCSO_SSN", dr["SOCSO_SSN"].ToString().Trim());
                param.Add("OLD_IC", dr["OLD_IC"].ToString().Trim());
                param.Add("NEW_IC", dr["NEW_IC"].ToString().Trim());
                param.Add("PASSPORT_NO", dr["PASSPORT_NO"].ToString().Trim());
                param.Add("SOCSO_AC_NO", dr["SOCSO_AC_NO"].ToString());
                // Both contribution amounts are parsed as decimals, so a blank value in any row
                // throws and stops the file.
                param.Add("SOCSO", decimal.Parse(dr["SOCSO"].ToString()));
                param.Add("ERSOCSO", decimal.Parse(dr["ERSOCSO"].ToString()));

                sb = GetFormulaCode(param, dtDetails, sb);

                // An early return leaves this row's keys in param.
                if (!String.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == ("error")) return sb; //check if error occured for formula , no need to continue
                sb.Append(Environment.NewLine);

                // The removals match the eleven keys added at the top of the loop, so the next row
                // can add them again.
                param.Remove("EMP_NO");
                param.Remove("EMP_NAME");
                param.Remove("IS_SOCSO_OLD");
                param.Remove("SOCSO_SSFW");
                param.Remove("SOCSO_SSN");
                param.Remove("OLD_IC");
                param.Remove("NEW_IC");
                param.Remove("PASSPORT_NO");
                param.Remove("SOCSO_AC_NO");
                param.Remove("SOCSO");
                param.Remove("ERSOCSO");
            }
            dtDetails.Dispose();
            dtProcess.Dispose();
            return sb;
        }
        #endregion

        #region DBSI
        /// <summary>
        /// Writes one detail line per employee for the multi-currency file from DBSIQuery. It
        /// leaves the record count in NRN2 and the net wage total in CRD for later use.
        /// </summary>
        private StringBuilder ProcessDetailMULTICURRENCY(ref Dictionary<string, object> param, DataTable dtFormat, StringBuilder sb)
        {
            // Like the EONS method this uses a "D01" to "D99" range, but it tests FIELDTYPE rather
            // than RECORDTYPE.
            EnumerableRowCollection<DataRow> row = dtFormat.AsEnumerable().Where(x => x["FIELDTYPE"].ToString().CompareTo("D01") >= 0 && x["FIELDTYPE"].ToString().CompareTo("D99") <= 0);

            if (row.Count() == 0) return sb;                          //if File Format only have header and footer
            DataTable dtDetails = row.CopyToDataTable();                                   //copy only detail field record from format
            dtFormat.Dispose();

            DataTable dtProcess = DBSIQuery(param);                                   //to call Query

            int numrecord = 0;
            decimal netwage = 0;

            for (int i = 0; i < dtProcess.Rows.Count; i++)
            {
                DataRow dr = dtProcess.Rows[i];
                // Unlike the other two methods, these values are added without trimming.
                param.Add("EMP_NO", dtProcess.Rows[i]["EMP_NO"].ToString());
                param.Add("EMP_NAME", dtProcess.Rows[i]["EMP_NAME"].ToString());
                param.Add("CURR_CODE", dtProcess.Rows[i]["CURR_CODE"].ToString());
                param.Add("NET_WAGES", dtProcess.Rows[i]["NET_WAGES"].ToString());
                param.Add("BANK_AC_NO", dtProcess.Rows[i]["BANK_AC_NO"].ToString());
                param.Add("BANK_ID", dtProcess.Rows[i]["BANK_ID"].ToString());
                param.Add("SettlementAcNo", dtProcess.Rows[i]["SettlementAcNo"].ToString());

                sb = GetFormulaCode(param, dtDetails, sb);
                // The total is parsed from the string just stored in param, so a blank NET_WAGES
                // throws.
                netwage += decimal.Parse(param["NET_WAGES"].ToString());
                // The keys are removed before the error check, so an error return here leaves no
                // row keys in param.
                ParamRemove(param, "EMP_NO,EMP_NAME,CURR_CODE,NET_WAGES,BANK_AC_NO,BANK_ID,SettlementAcNo".Split(','));

                // On error the method returns before NRN2 and CRD are added.
                if (!String.IsNullOrEmpty(sb.ToString()) && sb.ToString().Length >= 5 && sb.ToString().Substring(0, 5) == ("error")) return sb;

                numrecord++;                                                    //To count how many employee, to put in footer

                sb.Append(Environment.NewLine);
            }

            // For rows with net wages 100.50 and 200, NRN2 is 2 and CRD is 300.50. Both keys stay
            // in param for the caller.
            param.Add("NRN2", numrecord);
            param.Add("CRD", netwage);

            dtDetails.Dispose();
            dtProcess.Dispose();
            return sb;
        }
        #endregion
    }
}
