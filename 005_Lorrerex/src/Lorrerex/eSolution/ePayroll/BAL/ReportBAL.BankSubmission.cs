/*
 * Builds bank and statutory submission data: each public method opens a database connection into
 * the shared dbConn field, runs one query for the requested GenerateType, and copies each result
 * row into a new table named "DETAILS" inside a fresh DataSet. The private query helpers read that
 * same dbConn field, so they only work after a public method has opened it, and they throw when
 * dbConn.ErrMsg is set. The caller's param dictionary carries the filters, and it is changed in
 * place: keys are added before the query runs, and a few temporary ones are removed afterwards.
 * The ID, account and amount values are cleaned with the regex helpers at the end and shortened
 * through ReturnSubstringStringWhenExistsLength before they are stored.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.ePayroll.BO;
using BO = Lorrerex.eSolution.ePayroll.BO;    
namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL, EpayrollServiceLibrary.IReportBAL
    {
        /// <summary>
        /// Returns a DataSet that holds one "DETAILS" table. That table has columns and rows only
        /// when param["GenerateType"] is "IBG"; for any other type the table is empty and has no
        /// columns. param must contain "GenerateType", "FileReference" and whatever the IBG queries
        /// read, and it must not already contain "CompanyIn", or Dictionary.Add throws.
        /// </summary>
        public DataSet GetRHBReflexBankSubmission(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            StatutoryBAL statutoryBAL = new StatutoryBAL();
            string CompanyIn = string.Empty;
            DataSet ds = new DataSet();
            string GenerateType = param["GenerateType"].ToString();
            // The connection is opened before the try block, so if opening it fails, the catch
            // below does not run to close it.
            DbToken dbTokenWage = MiscBAL.initsqlserverDbToken(accessTokenDB);
            dbConn = new DbConnect();
            dbConn.IsEncrypt = accessTokenDB.IsEncrypt;
            dbConn.OpenConnection(dbTokenWage);
            try
            {
                if (GenerateType == "IBG")
                {
                    DataAccess.BankSubmissionDAL bankSubmissionDAL = new DataAccess.BankSubmissionDAL();
                    // The IBG header row is looked up by the code in param. When it is found, its
                    // bank group is added to param so the details query can filter on it.
                    DataTable dtBankSetup = bankSubmissionDAL.Get_OUTDSK_IBG_H_By_Code(dbConn, param);
                    if (!string.IsNullOrEmpty(dbConn.ErrMsg))
                        throw new Exception(dbConn.ErrMsg);
                    if (dtBankSetup != null && dtBankSetup.Rows.Count != 0)
                    {
                        // Only the first matching header row is used. If there is no row, the key
                        // is not added at all, so anything that reads "IBG_BANK_GROUP" must allow
                        // for it to be missing.
                        param.Add("IBG_BANK_GROUP", dtBankSetup.Rows[0]["IBG_BANK_GROUP"].ToString().Trim());
                    }
                }
                // CompanyIn is never given a value in this method, so the key is always added with
                // an empty string.
                param.Add("CompanyIn", CompanyIn);

                DataTable dtQuery = new DataTable();
                if (GenerateType == "IBG")
                {
                    dtQuery = IBGDetailsQuery(param);
                }
                if (!string.IsNullOrEmpty(dbConn.ErrMsg))
                    throw new Exception(dbConn.ErrMsg);

                DataTable dtDetails = new DataTable();
                dtDetails.TableName = "DETAILS";
                if (GenerateType == "IBG")
                {
                    dtDetails.Columns.Add("EMP_NAME", typeof(string));
                    dtDetails.Columns.Add("NEW_IC", typeof(string));
                    dtDetails.Columns.Add("ACC_NO", typeof(string));
                    dtDetails.Columns.Add("AMT", typeof(double));
                    dtDetails.Columns.Add("OLD_IC", typeof(string));
                    dtDetails.Columns.Add("PASSPORT", typeof(string));
                    dtDetails.Columns.Add("REFERENCE", typeof(string));

                    // Each query row becomes one output row. Rows are not filtered, so a zero or
                    // unparsable amount still produces a row with AMT 0.
                    for (int i = 0; i < dtQuery.Rows.Count; i++)
                    {
                        Decimal GrossAmt = 0;

                        bool success = false;
                        string BeneficiaryNo = dtQuery.Rows[i]["BENEFICIARY_NO"].ToString().Trim();
                        string IDType = dtQuery.Rows[i]["ID_TYPE"].ToString().Trim();
                        string IsBankOld = dtQuery.Rows[i]["IS_BNK_OLD"].ToString().Trim();

                        // A NETT_WAGE value that is null, blank or not a number becomes 0.
                        // decimal.TryParse uses the current culture, so the decimal separator
                        // depends on the thread's culture.
                        success = decimal.TryParse(dtQuery.Rows[i]["NETT_WAGE"].ToString(), out GrossAmt);
                        if (!success)
                            GrossAmt = 0;


                        DataRow dr = dtDetails.NewRow();
                        // The name is trimmed and passed with a length of 40. The ID fields below
                        // use 12 and the account number uses 14.
                        dr["EMP_NAME"] = ReturnSubstringStringWhenExistsLength(dtQuery.Rows[i]["EMP_NAME"].ToString().Trim(),40);
                        // NEW_IC takes BENEFICIARY_NO when ID_TYPE is "1". Otherwise it falls back
                        // to the NEW_IC column when IS_BNK_OLD is "1", and is empty in every other
                        // case. OLD_IC and PASSPORT below follow the same pattern with "2" and
                        // "3". For example, ID_TYPE "2" with IS_BNK_OLD "1" fills NEW_IC from the
                        // NEW_IC column and OLD_IC from BENEFICIARY_NO.
                        dr["NEW_IC"] = IDType == "1" ? ReturnSubstringStringWhenExistsLength(RemovespecicCharacters(dtQuery.Rows[i]["BENEFICIARY_NO"].ToString().Trim(), "\\s+|-|\\.|"), 12) :
                            IsBankOld == "1" ? ReturnSubstringStringWhenExistsLength(RemovespecicCharacters(dtQuery.Rows[i]["NEW_IC"].ToString().Trim(), "\\s+|-|\\.|"), 12) : string.Empty;
                        dr["ACC_NO"] = ReturnSubstringStringWhenExistsLength(RemovespecicCharacters(dtQuery.Rows[i]["BANK_AC_NO"].ToString().Trim(), "\\s+|-|\\.|"),14);
                        dr["AMT"] = GrossAmt;
                        dr["OLD_IC"] = IDType == "2" ? ReturnSubstringStringWhenExistsLength(RemovespecicCharacters(dtQuery.Rows[i]["BENEFICIARY_NO"].ToString().Trim(), "\\s+|-|\\.|"),12) :
                            IsBankOld == "2" ? ReturnSubstringStringWhenExistsLength(RemovespecicCharacters(dtQuery.Rows[i]["OLD_IC"].ToString().Trim(), "\\s+|-|\\.|"), 12) : string.Empty;
                        dr["PASSPORT"] = IDType == "3" ? ReturnSubstringStringWhenExistsLength(RemovespecicCharacters(dtQuery.Rows[i]["BENEFICIARY_NO"].ToString().Trim(), "\\s+|-|\\.|"), 12) :
                            IsBankOld == "3" ? ReturnSubstringStringWhenExistsLength(RemovespecicCharacters(dtQuery.Rows[i]["PASSPORT_NO"].ToString().Trim(), "\\s+|-|\\.|"), 12) : string.Empty;
                        // Every row gets the same reference, taken from param. A missing
                        // "FileReference" key throws KeyNotFoundException, which the catch closes
                        // and rethrows.
                        dr["REFERENCE"] = param["FileReference"].ToString().Trim();
                        dtDetails.Rows.Add(dr);
                    }
                }

                ds.Tables.Add(dtDetails);
                dtDetails.Dispose();
                // Disposing these tables does not take dtDetails out of the DataSet, so the
                // returned DataSet still holds the table and its rows.
                dtQuery.Dispose();
                dbConn.CloseConnection();
                return ds;
            }
            catch (Exception ex)
            {
                // The connection is closed on every failure inside the try block before the
                // exception is rethrown to the caller.
                dbConn.CloseConnection();
                throw ex;
            }
        }

        /// <summary>
        /// Builds a "DETAILS" table whose columns depend on GenerateType: "EPF", "LHDN" and "IBG"
        /// each have their own layout, and any other value (such as "SOCSO" or "EIS") uses the
        /// contribution layout. param must not already contain "CompanyIn", "PAYCOD_EMP",
        /// "TOTAL_PAYCODE", "PAYCODE_WAGE", "ZAKAT" or "IBG_BANK_GROUP", because they are added
        /// with Dictionary.Add.
        /// </summary>
        public DataSet GetAABBankSubmission(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            StatutoryBAL statutoryBAL = new StatutoryBAL();
            string CompanyIn = string.Empty;
            try
            {
                DbToken dbTokenWage = MiscBAL.initsqlserverDbToken(accessTokenDB);
                dbConn = new DbConnect();
                dbConn.IsEncrypt = accessTokenDB.IsEncrypt;
                dbConn.OpenConnection(dbTokenWage);

                DataSet ds = new DataSet();

                string GenerateType = param["GenerateType"].ToString();
                // Pay-code keys are built from GenerateType for the query. For "EPF" they are
                // "EPF_EMP", "TOTAL_EPF_WAGE" and "EPF_WAGE". For "SOCSO" they are "SOCSO_EMP",
                // "TOTAL_SOCSO_WAGE" and "SOCSO_WAGE".
                param.Add("PAYCOD_EMP", GenerateType + "_EMP");
                param.Add("TOTAL_PAYCODE", "TOTAL_" + GenerateType + "_WAGE");
                param.Add("PAYCODE_WAGE", GenerateType + "_WAGE");
                param.Add("ZAKAT", string.Empty);

                // The company filter is looked up by a different registration key for each type:
                // CFUND_NO for EPF, FORM_E for LHDN, and CSOCSO_NO for every type not listed here.
                // IBG fetches the bank group instead and leaves CompanyIn empty. The matching key
                // must be present in param.
                if (GenerateType == "EPF")
                {
                    CompanyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["CFUND_NO"].ToString(), "CFUND_NO");
                }
                else if (GenerateType == "LHDN")
                {
                    CompanyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["FORM_E"].ToString(), "FORM_E");
                }
                else if (GenerateType == "IBG")
                {
                    DataAccess.BankSubmissionDAL bankSubmissionDAL = new DataAccess.BankSubmissionDAL();
                    DataTable dtBankSetup = bankSubmissionDAL.Get_OUTDSK_IBG_H_By_Code(dbConn, param);
                    if (!string.IsNullOrEmpty(dbConn.ErrMsg))
                        throw new Exception(dbConn.ErrMsg);
                    if (dtBankSetup != null && dtBankSetup.Rows.Count != 0)
                    {
                        param.Add("IBG_BANK_GROUP", dtBankSetup.Rows[0]["IBG_BANK_GROUP"].ToString().Trim());
                    }
                }
                else
                {
                    CompanyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["CSOCSO_NO"].ToString(), "CSOCSO_NO");
                }
                param.Add("CompanyIn", CompanyIn);
                // The query is chosen to match the branch above. Every type other than LHDN and
                // IBG goes through EPFSOCSOZAKATQuery.
                DataTable dtQuery = new DataTable();
                if (GenerateType == "LHDN")
                {
                    dtQuery = LHDNQuery(param);
                }
                else if (GenerateType == "IBG")
                {
                    dtQuery = IBGDetailsQuery(param);
                }
                else
                {
                    dtQuery = EPFSOCSOZAKATQuery(param);
                }

                // The temporary pay-code keys are removed once the query has run, so only
                // "CompanyIn" (and "IBG_BANK_GROUP" when found) stay in the caller's dictionary.
                // On an exception these removals are skipped.
                param.Remove("PAYCOD_EMP");
                param.Remove("TOTAL_PAYCODE");
                param.Remove("PAYCODE_WAGE");
                param.Remove("ZAKAT");
                if (!string.IsNullOrEmpty(dbConn.ErrMsg))
                    throw new Exception(dbConn.ErrMsg);

                DataTable dtDetails = new DataTable();
                dtDetails.TableName = "DETAILS";
                if (GenerateType == "EPF")
                {
                    dtDetails.Columns.Add("EPF_NO", typeof(string));
                    dtDetails.Columns.Add("IC_NO", typeof(string));
                    dtDetails.Columns.Add("EMP_NAME", typeof(string));
                    dtDetails.Columns.Add("EMPER", typeof(double));
                    dtDetails.Columns.Add("EMPEE", typeof(double));
                    dtDetails.Columns.Add("EMP_NO", typeof(string));
                    dtDetails.Columns.Add("EMP_SALARY", typeof(double));

                    for (int i = 0; i < dtQuery.Rows.Count; i++)
                    {
                        Decimal Wage = 0;
                        Decimal EMPEE = 0;
                        Decimal EMPER = 0;
                        Decimal EPFVOLEMPEE = 0;
                        Decimal EPFVOLEMPER = 0;
                        bool success = false;

                        // Each amount that is null, blank or not a number is stored as 0 instead
                        // of failing the row.
                        success = decimal.TryParse(dtQuery.Rows[i]["EMPEE"].ToString(), out EMPEE);
                        if (!success)
                            EMPEE = 0;
                        success = decimal.TryParse(dtQuery.Rows[i]["EMPER"].ToString(), out EMPER);
                        if (!success)
                            EMPER = 0;
                        
                        success = decimal.TryParse(dtQuery.Rows[i]["WAGE"].ToString(), out Wage);
                        if (!success)
                            Wage = 0;

                        // Voluntary amounts are added only when the key exists and its value
                        // parses as true. bool.Parse throws on any text other than "True" or
                        // "False", ignoring case, and that exception goes to the catch below.
                        if (param.ContainsKey("chkIncludeVoluntary"))
                        {
                            if (bool.Parse(param["chkIncludeVoluntary"].ToString()))
                            {
                                success = decimal.TryParse(dtQuery.Rows[i]["EPFVOLEMPEE"].ToString(), out EPFVOLEMPEE);
                                if (!success)
                                    EPFVOLEMPEE = 0;
                                success = decimal.TryParse(dtQuery.Rows[i]["EPFVOLEMPER"].ToString(), out EPFVOLEMPER);
                                if (!success)
                                    EPFVOLEMPER = 0;
                            }
                        } 

                        DataRow dr = dtDetails.NewRow();
                        // A blank account number is written as "0". Otherwise only its digits are
                        // kept, with a length of 19. For example, "A 123-45" becomes "12345", and
                        // a non-blank value with no digits becomes an empty string.
                        dr["EPF_NO"] = string.IsNullOrEmpty(dtQuery.Rows[i]["EMPLOYEE_EPF_AC_NO"].ToString().Trim()) ? "0" : ReturnSubstringStringWhenExistsLength(GetNumericOnly(dtQuery.Rows[i]["EMPLOYEE_EPF_AC_NO"].ToString().Trim()), 19);
                        // The ID comes from the EPF rules in GetIDFromGenerateTypeAndRelatedItem.
                        // Only its digits are kept, with a length of 12.
                        dr["IC_NO"] = ReturnSubstringStringWhenExistsLength(GetNumericOnly(GetIDFromGenerateTypeAndRelatedItem("EPF", dtQuery, i,"")), 12);
                        dr["EMP_NAME"] = ReturnSubstringStringWhenExistsLength(dtQuery.Rows[i]["EMP_NAME"].ToString(),80);
                        // The voluntary parts stay 0 unless the voluntary option is on. For
                        // example, EMPER 550 plus EPFVOLEMPER 50 stores 600.
                        dr["EMPER"] = (EMPER + EPFVOLEMPER);
                        dr["EMPEE"] = (EMPEE + EPFVOLEMPEE);
                        dr["EMP_NO"] = dtQuery.Rows[i]["EMPCODE"].ToString();
                        dr["EMP_SALARY"] = Wage;
                        dtDetails.Rows.Add(dr);

                    }
                }
                else if (GenerateType == "LHDN")
                {
                    dtDetails.Columns.Add("EMP_TAX_NO", typeof(string));
                    dtDetails.Columns.Add("MARITAL_STAT", typeof(string));
                    dtDetails.Columns.Add("EMP_NAME", typeof(string));
                    dtDetails.Columns.Add("NEW_IC", typeof(string));
                    dtDetails.Columns.Add("OLD_IC", typeof(string));
                    dtDetails.Columns.Add("PASS_NO", typeof(string));
                    dtDetails.Columns.Add("COUNTRY_CODE", typeof(string));
                    dtDetails.Columns.Add("PCB_AMT", typeof(double));
                    dtDetails.Columns.Add("CP38_AMT", typeof(double));
                    dtDetails.Columns.Add("EMP_NO", typeof(string));

                    for (int i = 0; i < dtQuery.Rows.Count; i++)
                    {
                        Decimal SumPCB = 0;
                        Decimal SumCP38 = 0;
                        bool success = false;
                        // IS_EA_OLD picks which ID this row reports: "1" for new IC, "2" for old
                        // IC, "3" for passport. Any other value leaves all three ID columns empty.
                        string LHDNICTYPE = dtQuery.Rows[i]["IS_EA_OLD"].ToString().Trim();

                        success = decimal.TryParse(dtQuery.Rows[i]["SumPCB"].ToString(), out SumPCB);
                        if (!success)
                            SumPCB = 0;
                        success = decimal.TryParse(dtQuery.Rows[i]["SumCP38"].ToString(), out SumCP38);
                        if (!success)
                            SumCP38 = 0;
                        DataRow dr = dtDetails.NewRow();
                        var paddedIncomeTax = dtQuery.Rows[i]["INCOME_TAX_AC_NO"].ToString().Trim();
                        // The number is checked for digits first, because if it had none,
                        // GetNumericOnly would return an empty string and Substring(0, -1) would
                        // throw.
                        if (!string.IsNullOrEmpty(GetNumericOnly(paddedIncomeTax)))
                        {
                            string PaddedIncomeTax = GetNumericOnly(paddedIncomeTax);
                            // The income tax number loses its last digit here, then keeps only its
                            // rightmost 10 digits and is left-padded with zeros to 10. For
                            // example, "SG 1234567890-5" becomes digits "12345678905", then
                            // "1234567890". For "SG 12345", "12345" becomes "1234" and then
                            // "0000001234". A value with no digits is written as "0", like a blank one.
                            PaddedIncomeTax = PaddedIncomeTax.Substring(0, PaddedIncomeTax.Length - 1);
                            if (PaddedIncomeTax.Length > 10)
                            {
                                PaddedIncomeTax = PaddedIncomeTax.Substring(PaddedIncomeTax.Length - 10);
                            }
                            PaddedIncomeTax = PaddedIncomeTax.PadLeft(10, '0');
                            paddedIncomeTax = PaddedIncomeTax;
                        }
                        else
                        {
                            paddedIncomeTax = "0";
                        }
                        // The padded value is already ten digits, or "0", so these calls pass it
                        // through. A blank tax number is stored as "0".
                        dr["EMP_TAX_NO"] = RemovespecicCharacters(ReturnSubstringStringWhenExistsLength(GetNumericOnly(paddedIncomeTax), 10),"");
                        dr["MARITAL_STAT"] = dtQuery.Rows[i]["MARITAL_STAT"].ToString().Trim();
                        dr["EMP_NAME"] = ReturnSubstringStringWhenExistsLength(dtQuery.Rows[i]["EMP_NAME"].ToString().Trim(),40);

                        var NewIC = LHDNICTYPE == "1" ? ReturnSubstringStringWhenExistsLength(GetNumericOnly(GetIDFromGenerateTypeAndRelatedItem("LHDN", dtQuery, i, "NEW_IC")), 12) : "";
                        var OldIC = LHDNICTYPE == "2" ? ReturnSubstringStringWhenExistsLength(GetNumericOnly(GetIDFromGenerateTypeAndRelatedItem("LHDN", dtQuery, i, "OLD_IC")), 12) : "";

                        // For IS_EA_OLD "1", NEW_IC gets the new IC and OLD_IC is empty. For "2",
                        // both columns get the old IC value. For any other value, both are empty.
                        dr["NEW_IC"] = LHDNICTYPE == "1" ? NewIC : LHDNICTYPE == "2" ? OldIC : string.Empty;
                        dr["OLD_IC"] = LHDNICTYPE == "2" ? OldIC : string.Empty;
                        // Unlike the IC numbers, the passport number is not reduced to digits, so
                        // it keeps its letters, and it is passed with a length of 20.
                        dr["PASS_NO"] = LHDNICTYPE == "3" ? ReturnSubstringStringWhenExistsLength(GetIDFromGenerateTypeAndRelatedItem("LHDN", dtQuery, i, "PASSPORT_NO"), 20) : "";

                        dr["COUNTRY_CODE"] = LHDNICTYPE == "3" ? ReturnSubstringStringWhenExistsLength(dtQuery.Rows[i]["CP39_COUNTRY_CODE"].ToString().Trim(),2) : ReturnSubstringStringWhenExistsLength(dtQuery.Rows[i]["CP39_COUNTRY_CODE"].ToString().Trim(),2);
                        // Negative sums are stored as positive amounts. For example, a SumPCB of
                        // -150.00 becomes 150.00.
                        dr["PCB_AMT"] = Math.Abs(SumPCB);
                        dr["CP38_AMT"] = Math.Abs(SumCP38);
                        dr["EMP_NO"] = ReturnSubstringStringWhenExistsLength(dtQuery.Rows[i]["EMP_NO"].ToString().Trim(),10);
                        dtDetails.Rows.Add(dr);
                    }
                }
                else if (GenerateType == "IBG")
                {
                    dtDetails.Columns.Add("TRANSFER_MODE", typeof(string));
                    dtDetails.Columns.Add("RECIPIENT_BANK", typeof(string));
                    dtDetails.Columns.Add("RECIPIENT_AC_NO", typeof(string));
                    dtDetails.Columns.Add("RECIPIENT_NAME", typeof(string));
                    dtDetails.Columns.Add("TRANS_AMT", typeof(double));
                    dtDetails.Columns.Add("REFERENCE", typeof(string));
                    dtDetails.Columns.Add("OTHER_PAY_DETAIL", typeof(string));
                    dtDetails.Columns.Add("RESIDENT_STAT", typeof(string));
                    dtDetails.Columns.Add("PURPOSE_CODE", typeof(string));
                    dtDetails.Columns.Add("RELATIONSHIP", typeof(string));
                    dtDetails.Columns.Add("APPROVAL_ID", typeof(string));

                    for (int i = 0; i < dtQuery.Rows.Count; i++)
                    {
                        Decimal GrossAmt = 0;

                        bool success = false;
                        // Each query row is turned into one transfer line. The amount limit and
                        // the field lengths depend on the transfer mode set by
                        // ReturnPaymentModeBasedOnBankIDAAB.
                        string IDCheck = param["IDCheck"].ToString().Trim();

                        string BeneficiaryNo = dtQuery.Rows[i]["BENEFICIARY_NO"].ToString().Trim();

                        string IDType = dtQuery.Rows[i]["ID_TYPE"].ToString().Trim();

                        string IsBankOld = dtQuery.Rows[i]["IS_BNK_OLD"].ToString().Trim();

                        success = decimal.TryParse(dtQuery.Rows[i]["NETT_WAGE"].ToString(), out GrossAmt);
                        if (!success)
                            GrossAmt = 0;

                     
                        DataRow dr = dtDetails.NewRow();
                        // TRANSFER_MODE is set first, because the amount, reference and
                        // other-details columns below read it back from the row to choose their
                        // limits.
                        dr["TRANSFER_MODE"] = ReturnPaymentModeBasedOnBankIDAAB(dtQuery.Rows[i]["BANK_ID"].ToString().Trim());
                        dr["RECIPIENT_BANK"] = ReturnSubstringStringWhenExistsLength(dtQuery.Rows[i]["IBG_ROUTE_CODE"].ToString().Trim(),4);
                        dr["RECIPIENT_AC_NO"] = ReturnSubstringStringWhenExistsLength(RemovespecicCharacters(dtQuery.Rows[i]["BANK_AC_NO"].ToString().Trim(), "\\s+|-|\\.|"),19);
                        dr["RECIPIENT_NAME"] = ReturnSubstringStringWhenExistsLength(dtQuery.Rows[i]["EMP_NAME"].ToString().Trim(),60);
                        // "IFT" transfers keep the full net wage. Every other mode is capped at
                        // 10,000,000. For example, 12,500,000.50 is stored as 10,000,000, and
                        // 4,200.00 stays as it is.
                        dr["TRANS_AMT"] = dr["TRANSFER_MODE"].ToString()=="IFT" ? GrossAmt : GrossAmt > new decimal(10000000) ? new decimal(10000000): GrossAmt;
                        // The reference is passed with a length of 20 for "IFT" and 40 otherwise.
                        // The other payment details use 20 and 140. Both values come from param,
                        // so both keys must be present.
                        dr["REFERENCE"] = dr["TRANSFER_MODE"].ToString() == "IFT" ? ReturnSubstringStringWhenExistsLength(param["txtRecipientReference"].ToString().Trim(),20) : ReturnSubstringStringWhenExistsLength(param["txtRecipientReference"].ToString().Trim(),40);
                        dr["OTHER_PAY_DETAIL"] = dr["TRANSFER_MODE"].ToString() == "IFT" ? ReturnSubstringStringWhenExistsLength(param["txtOtherPaymentDetails"].ToString().Trim(),20) : ReturnSubstringStringWhenExistsLength(param["txtOtherPaymentDetails"].ToString().Trim(),140);
                        // Only a status of exactly "T" counts as resident. A null, blank or any
                        // other value gives "N".
                        dr["RESIDENT_STAT"] = dtQuery.Rows[i]["BANKRESIDENTSTATUS"].ToString() == "T" ? "Y" : "N";
                        // Non-resident rows get a fixed purpose code and a relationship of "N".
                        // Resident rows leave both empty.
                        dr["PURPOSE_CODE"] = dr["RESIDENT_STAT"].ToString() == "N" ?  "14310" : string.Empty;
                        dr["RELATIONSHIP"] = dr["RESIDENT_STAT"].ToString() == "N" ? "N" : string.Empty;
                        dr["APPROVAL_ID"] = string.Empty;

                        dtDetails.Rows.Add(dr);
                    }
                }
                else
                {
                    dtDetails.Columns.Add("NRIC", typeof(string));
                    dtDetails.Columns.Add("SOCSO_NO", typeof(string));
                    dtDetails.Columns.Add("EMP_NAME", typeof(string));
                    dtDetails.Columns.Add("CONT_AMT", typeof(double));
                    
                    for (int i = 0; i < dtQuery.Rows.Count; i++)
                    {
                        decimal EMPEE = 0;
                        decimal EMPER = 0;
                        bool success = false;

                        success = decimal.TryParse(dtQuery.Rows[i]["EMPEE"].ToString(), out EMPEE);
                        if (!success)
                            EMPEE = 0;
                        success = decimal.TryParse(dtQuery.Rows[i]["EMPER"].ToString(), out EMPER);
                        if (!success)
                            EMPER = 0;
                     
                        DataRow dr = dtDetails.NewRow();
                        string SocsoNo = Removepunctuation(dtQuery.Rows[i]["EMPLOYEE_SOCSO_AC_NO"].ToString(), true);
                        string SocsoOld = dtQuery.Rows[i]["SOCSO_OLD"].ToString().Trim();
                        // "SOCSO" takes its ID from the SOCSO_OLD rules. Every other type in this
                        // branch, including "EIS", uses the IS_EIS_OLD rules. Either way, only
                        // digits are kept, with a length of 12.
                        dr["NRIC"] = GenerateType=="SOCSO" ? ReturnSubstringStringWhenExistsLength(GetNumericOnly(GetIDFromGenerateTypeAndRelatedItem("SOCSO", dtQuery, i, "")), 12) : ReturnSubstringStringWhenExistsLength(GetNumericOnly(GetIDFromGenerateTypeAndRelatedItem("EIS", dtQuery, i, "")), 12);

                        dr["SOCSO_NO"] = dr["NRIC"].ToString();
                        dr["EMP_NAME"] = ReturnSubstringStringWhenExistsLength(dtQuery.Rows[i]["EMP_NAME"].ToString(),45);
                        // The contribution is the employee share plus the employer share. For
                        // example, 19.75 + 69.05 gives 88.80.
                        dr["CONT_AMT"] = EMPEE + EMPER;
                        //To remove records with 0.00 contribution
                        if(Convert.ToDecimal(dr["CONT_AMT"].ToString()) != 0)
                        {
                            dtDetails.Rows.Add(dr);
                        }
    
                    }
                }

                ds.Tables.Add(dtDetails);
                dtDetails.Dispose();
                dtQuery.Dispose();
                dbConn.CloseConnection();
                return ds;
            }
            catch (Exception ex)
            {
                dbConn.CloseConnection();
                throw ex;
            }
        }

        
        /// <summary>
        /// Maps a bank code to a transfer mode: "FT" for the one code listed, and "IBG" for every
        /// other code, including null or empty.
        /// </summary>
        private string ReturnPaymentModeBasedOnBankID(string bankId)
        {
            string PaymentMode = "";

            switch (bankId)
            {
                case "HLBB":
                    PaymentMode = "FT";
                    break;
                default:
                    PaymentMode = "IBG";
                    break;
            }
            return PaymentMode;
        }

        /// <summary>
        /// "IFT" is returned for the two listed bank codes. Every other code, including null or
        /// empty, gets the other mode string. The AAB builder uses this result to set the amount
        /// cap and the field lengths.
        /// </summary>
        private string ReturnPaymentModeBasedOnBankIDAAB(string bankId)
        {
            string PaymentMode = "";

            switch (bankId)
            {
                case "AMB":
                case "AMIB":
                    PaymentMode = "IFT";
                    break;
                default:
                    PaymentMode = "DuitNowAccount";
                    break;
            }
            return PaymentMode;
        }

        /// <summary>
        /// An empty or null ID type returns an empty string. A value that is not an integer throws
        /// FormatException from Convert.ToInt32. 1 and 2 map to the two IC labels, and every other
        /// number, including 3, maps to "OTHERS".
        /// </summary>
        private string ReturnTypeBasedOnIdType(string idType)
        {
            string Type = "";
            if (!string.IsNullOrEmpty(idType))
            {
                switch (Convert.ToInt32(idType))
                {
                    case 1:
                        Type = "NEWIC";
                        break;
                    case 2:
                        Type = "OLDIC";
                        break;
                    case 3:
                        Type = "OTHERS";
                        break;
                    default:
                        Type = "OTHERS";
                        break;
                }
            }
            return Type;
        }

        /// <summary>
        /// Labels are produced only for the single bank code tested here. Any other bank code gives
        /// an empty string whatever the ID type. As in the one-argument overload, a non-integer ID
        /// type throws FormatException.
        /// </summary>
        private string ReturnTypeBasedOnIdType(string idType, string bankCode)
        {
            string Type = "";
            if (bankCode == "ICBC")
            {
                if (!string.IsNullOrEmpty(idType))
                {
                    switch (Convert.ToInt32(idType))
                    {
                        case 1:
                            Type = "1,新身份证(NRIC)";
                            break;
                        case 2:
                            Type = "2,旧身份证(Old IC)";
                            break;
                        case 3:
                            Type = "护照/警官证件/军人证件(Passport/Police ID/Military ID)";
                            break;
                        case 4:
                            Type = "企业证件号(Business Registration No.)";
                            break;
                        default:
                            Type = "OTHERS";
                            break;
                    }
                }
            }

            return Type;
        }

        /// <summary>
        /// Types 1 to 3 read the IC or passport column of row i instead of the beneficiary number.
        /// Type 1 is reduced to ASCII letters and digits only, while types 2 and 3 keep word
        /// characters, spaces and brackets. For example, "850101-14-5678" becomes "850101145678".
        /// </summary>
        private string ReturnIDValBasedOnIdType(string BenificiaryNo, string idType,DataTable dtQuery,int i)
        {
            string Type = "";
            if (!string.IsNullOrEmpty(idType))
            {
                switch (Convert.ToInt32(idType))
                {
                    case 1:
                        Type = dtQuery.Rows[i]["NEW_IC"].ToString().Trim().Replace("-", "");
                        Type = Removepunctuation(Type, false);
                        break;
                    case 2:
                        Type = dtQuery.Rows[i]["OLD_IC"].ToString().Trim().Replace("-", "");
                        Type = Removepunctuation(Type, true);
                        break;
                    case 3:
                        Type = dtQuery.Rows[i]["PASSPORT_NO"].ToString().Trim().Replace("-", "");
                        Type = Removepunctuation(Type, true);
                        break;
                    default:
                        Type = "";
                        // The BenificiaryNo argument only decides whether the row is used. The
                        // value returned is read again from the row's BENEFICIARY_NO column.
                        if (string.IsNullOrEmpty(BenificiaryNo))
                        {
                            Type = "";
                        }
                        else {

                            Type = dtQuery.Rows[i]["BENEFICIARY_NO"].ToString().Trim().Replace("-", "");
                            Type = Removepunctuation(Type, true);
                        }
                        break;
                }
            }

            return Type;
        }

        /// <summary>
        /// Runs the contribution query on the shared dbConn, which must already be open. The param
        /// keys for pay codes and CompanyIn must have been added beforehand.
        /// </summary>
        private DataTable EPFSOCSOZAKATQuery(Dictionary<string, object> param)
        {
            DataAccess.BankSubmissionDAL bankSubmissionDAL = new DataAccess.BankSubmissionDAL();
            DataTable dt = bankSubmissionDAL.EPFSOCSOZAKATQuery(dbConn, param);
            if (!string.IsNullOrEmpty(dbConn.ErrMsg))
                throw new Exception(dbConn.ErrMsg);
            return dt;
        }

        /// <summary>
        /// Same pattern as the contribution query. It relies on dbConn having been opened by the
        /// calling public method.
        /// </summary>
        private DataTable LHDNQuery(Dictionary<string, object> param)
        {
            DataAccess.BankSubmissionDAL bankSubmissionDAL = new DataAccess.BankSubmissionDAL();
            DataTable dt = bankSubmissionDAL.LHDNQuery(dbConn, param);
            if (!string.IsNullOrEmpty(dbConn.ErrMsg))
                throw new Exception(dbConn.ErrMsg);
            return dt;
        }

        /// <summary>
        /// Picks one of four details queries. The CODE value selects the bank-specific pair, and
        /// the mere presence of the "IS_CLAIM_GIRO" key, whatever its value, selects the claim
        /// variant. param must contain "CODE".
        /// </summary>
        private DataTable IBGDetailsQuery(Dictionary<string, object> param)
        {
            DataAccess.BankSubmissionDAL bankSubmissionDAL = new DataAccess.BankSubmissionDAL();
            DataTable dt = new DataTable();
            if (param["CODE"].ToString() == "RHBREFLEX")
            {
                if (param.ContainsKey("IS_CLAIM_GIRO"))
                {
                    // In the claim variant, the claim payment period is updated on the same
                    // connection and transaction before the details are read, so the query sees
                    // the updated data.
                    UpdateClaimPaymentPeriod(ref dbConn.dbConn, ref dbConn.dbTrans, param);
                    dt = bankSubmissionDAL.IBG_Details_RHB_Query_Claim_Giro(dbConn, param);
                }
                else
                {
                    dt = bankSubmissionDAL.IBG_Details_RHB_Query(dbConn, param);
                }
            }
            else
            {
                if (param.ContainsKey("IS_CLAIM_GIRO"))
                {
                    UpdateClaimPaymentPeriod(ref dbConn.dbConn, ref dbConn.dbTrans, param);
                    dt = bankSubmissionDAL.IBG_Details_Query_Claim_Giro(dbConn, param);
                }
                else
                {
                    dt = bankSubmissionDAL.IBG_Details_Query(dbConn, param);
                }
            }
                // A single ErrMsg check covers whichever query ran, and the update call as well,
                // since they share dbConn.
                if (!string.IsNullOrEmpty(dbConn.ErrMsg))
                throw new Exception(dbConn.ErrMsg);
            return dt;
        }

        /// <summary>
        /// Null or empty input returns an empty string. With brackets allowed, \w (which also
        /// matches Unicode letters and underscore), whitespace and parentheses are kept, so "A-12
        /// (3)" becomes "A12 (3)". Without brackets, only ASCII letters and digits are kept, giving
        /// "A123".
        /// </summary>
        private string Removepunctuation(string str, bool isBracketAllow)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            if (isBracketAllow)
            {
                return System.Text.RegularExpressions.Regex.Replace(str, @"[^\w\s()]", string.Empty);
            }
            else
            {
                return System.Text.RegularExpressions.Regex.Replace(str, @"[^0-9a-zA-Z]", string.Empty);
            }
        }

        /// <summary>
        /// Deletes every match of the caller's regex. The pattern "\\s+|-" turns "850101-14 5678"
        /// into "850101145678". An empty pattern matches only empty positions, so the string comes
        /// back as it was. Null or empty input returns an empty string.
        /// </summary>
        public string RemovespecicCharacters(string str, string regexString)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            return System.Text.RegularExpressions.Regex.Replace(str, regexString, string.Empty);
        }

        /// <summary>
        /// Picks the ID column for row i according to the submission type and that type's ID flag,
        /// and strips whitespace and hyphens from it. An unknown Type, or a flag value with no
        /// branch, returns an empty string.
        /// </summary>
        private string GetIDFromGenerateTypeAndRelatedItem(string Type, DataTable dtQuery, int i, string ICTYPE)
        {
            string ID = "";
            if (Type == "EPF")
            {
               string IDType = dtQuery.Rows[i]["IS_EPF_OLD"].ToString().Trim();
                int IDTYPE = 1;
                bool isIDType = false;

                // A blank or non-numeric IS_EPF_OLD is treated as 1, so the new IC is used. A
                // numeric value other than 1 to 3 leaves the ID empty.
                isIDType = int.TryParse(IDType, out IDTYPE);
                if (!isIDType)
                    IDTYPE = 1;


                if (IDTYPE == 1)
                {
                    string various = dtQuery.Rows[i]["NEW_IC"].ToString().Trim();
                    ID = RemovespecicCharacters(various, "\\s+|-");
                }
                else if (IDTYPE == 2)
                {
                    string various = dtQuery.Rows[i]["OLD_IC"].ToString().Trim().Replace("-", "");
                    ID = RemovespecicCharacters(various, "\\s+|-");
                  
                }
                else if (IDTYPE == 3)
                {
                    string various = dtQuery.Rows[i]["PASSPORT_NO"].ToString().Trim().Replace("-", "");
                    ID = RemovespecicCharacters(various, "\\s+|-");
                }
            }
            else if (Type == "EIS")
            {
                string IDType = dtQuery.Rows[i]["IS_EIS_OLD"].ToString().Trim();
                int IDTYPE = 1;
                bool isIDType = false;

                isIDType = int.TryParse(IDType, out IDTYPE);
                if (!isIDType)
                    IDTYPE = 1;

                if (IDTYPE == 1)
                {
                    string various = dtQuery.Rows[i]["NEW_IC"].ToString().Trim();
                    ID = RemovespecicCharacters(various, "\\s+|-"); ;
                }
                else if (IDTYPE == 2)
                {
                    string various = dtQuery.Rows[i]["OLD_IC"].ToString().Trim();
                    ID = RemovespecicCharacters(various, "\\s+|-");
                }
                else if (IDTYPE == 3)
                {
                    string various = dtQuery.Rows[i]["PASSPORT_NO"].ToString().Trim();
                    ID = RemovespecicCharacters(various, "\\s+|-");
                }
            }
            else if (Type == "LHDN")
            {
                // For LHDN the caller chooses the column through ICTYPE. Dots, brackets, commas,
                // colons and semicolons are also stripped here.
                if (ICTYPE == "NEW_IC")
                {
                    string newIc = dtQuery.Rows[i]["NEW_IC"].ToString().Trim();
                    ID = RemovespecicCharacters(newIc, "\\s+|-|\\.|\\(|\\)|,|:|;");
                }
                else if (ICTYPE == "OLD_IC")
                {
                    string oldIc = dtQuery.Rows[i]["OLD_IC"].ToString().Trim();
                    ID = RemovespecicCharacters(oldIc, "\\s+|-|\\.|\\(|\\)|,|:|;");
                }
                else if (ICTYPE == "PASSPORT_NO")
                {
                    string passportNo = dtQuery.Rows[i]["PASSPORT_NO"].ToString().Trim();
                    ID = RemovespecicCharacters(passportNo, "\\s+|-|\\.|\\(|\\)|,|:|;");
                }
            }
            else if (Type == "SOCSO")
            {
                // SOCSO_OLD is compared as text, so "W" picks the foreign worker number. There is
                // no numeric fallback, so a blank flag gives an empty ID.
                string IDType = dtQuery.Rows[i]["SOCSO_OLD"].ToString().Trim();
                if (IDType == "1")
                {
                    string various = dtQuery.Rows[i]["NEW_IC"].ToString().Trim();
                    ID = RemovespecicCharacters(various, "\\s+|-");
                }
                else if (IDType == "2")
                {
                    string various = dtQuery.Rows[i]["OLD_IC"].ToString().Trim();
                    ID = RemovespecicCharacters(various, "\\s+|-");
                }
                else if (IDType == "3")
                {
                    string various = dtQuery.Rows[i]["SOCSO_SSN"].ToString().Trim();
                    ID = RemovespecicCharacters(various, "\\s+|-");
                }
                else if (IDType == "W")
                {
                    string various = dtQuery.Rows[i]["SOCSO_SSFW"].ToString().Trim();
                    ID = RemovespecicCharacters(various, "\\s+|-");
                }
            }
            else if (Type == "ZAKAT")
            {
                // Zakat always uses the new IC, whatever ID flags the row has.
                string ic = RemovespecicCharacters(dtQuery.Rows[i]["NEW_IC"].ToString().Trim(), "\\s+|-");
                ID = ic;
            }
            return ID;
        }

        /// <summary>
        /// Keeps only the digits. For example, "SG 1234567890-5" becomes "12345678905". Null or
        /// empty input returns an empty string.
        /// </summary>
        private string GetNumericOnly(string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            return System.Text.RegularExpressions.Regex.Replace(str, "[^\\d]", string.Empty);
        }
    }
}
