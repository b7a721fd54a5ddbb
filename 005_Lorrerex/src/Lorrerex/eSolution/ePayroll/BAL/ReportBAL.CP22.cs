/*
 * Builds CP22 report data in two forms: a DataSet of address, statutory, report and employee
 * tables, and a pipe-delimited text with one line per employee row. Both builders open a new
 * DbConnect into the shared field zo, fetch the company income tax number through
 * StatutoryBAL.GetCompanyIn, and add it to param under "CompanyIn" before calling the DAL queries.
 * After each query that receives zo, they check zo.ErrMsg and throw it as an exception. They close
 * the connection on success and in the catch before rethrowing. The small helpers truncate text,
 * cut off decimals and test for digits.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using FlexCel.Core;
using FlexCel.XlsAdapter;
using Lorrerex.DbUtil;
using Lorrerex.PayrollCore;
using Lorrerex.WebUtil;
using Renci.SshNet.Sftp;

using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.ePayroll.DAL;

using Lorrerex.eSolution.Class;

using Lorrerex.Misc2;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public partial class ReportBAL : BaseBAL, EpayrollServiceLibrary.IReportBAL
    {
     

        /// <summary>
        /// Splits on '.' and drops the fraction only when it is exactly "00". For example, "12.00"
        /// gives "12", while "12.50" stays "12.50". The input must contain a '.', because
        /// splitFormatted[1] throws IndexOutOfRangeException when there is none. With more than one
        /// dot, anything after the second dot is lost, so "1.2.3" gives "1.2".
        /// </summary>
        public string ReturnDecimal(string decimalString)
        {
            string[] splitFormatted = decimalString.Split('.');

            if (splitFormatted[1] == "00")
            {
                decimalString = splitFormatted[0];
            }
            else
            {
                decimalString = splitFormatted[0] + "." + splitFormatted[1];
            }

            return decimalString;
        }

        /// <summary>
        /// Keeps only the text before the first '.', so "12.99" gives "12" with no rounding. A
        /// string with no dot comes back unchanged.
        /// </summary>
        public string ReturnIntegerWithoutRounding(string decimalString)
        {
            string[] splitFormatted = decimalString.Split('.');

            decimalString = splitFormatted[0].ToString();

            return decimalString;
        }

        /// <summary>
        /// Cuts the value to at most maxChar characters and returns shorter values as they are. For
        /// example, "ABCDEF" with 3 gives "ABC". The text-file builder uses this to enforce each
        /// column's width limit.
        /// </summary>
        public string IsExistsMaxLength(string passingValue, int maxChar)
        {
            string strValue = passingValue;

            if (strValue.Length > maxChar)
            {
                strValue = strValue.Substring(0, maxChar);
            }

            return strValue;
        }

        /// <summary>
        /// Accepts only the ASCII characters '0' to '9', so letters, spaces and non-ASCII digits
        /// return false. An empty string returns true, because the loop never runs.
        /// </summary>
        private static bool IsDigitsOnly(string str)
        {
            foreach (char c in str)
            {
                if (c < '0' || c > '9')
                    return false;
            }
            
            return true;
        }

        /// <summary>
        /// Returns a DataSet holding four tables: "Addresses", "Statutory", "Report" and
        /// "REPORT_EMP_CP22". param must not already contain "CompanyIn", because Dictionary.Add
        /// throws ArgumentException on a duplicate key. The caller's dictionary is modified.
        /// </summary>
        public DataSet GetCP22(Dictionary<string, Object> param, AccessTokenDB accessTokenDB)

        {
            try
            {
                DbToken token = MiscBAL.initsqlserverDbToken(accessTokenDB);
                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(token);
                DataSet ds = new DataSet();

                StatutoryBAL statutoryBAL = new StatutoryBAL();

                // The company income tax number is looked up with the "FORM_E" type. It is added
                // to param so that every later query receives it.
                string val_CompanyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["ER_INCO_NO"].ToString(), "FORM_E");

                param.Add("CompanyIn", val_CompanyIn);

                DataTable dtAddress = GetAddress(param, "Addresses");

                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                // The address table is replaced by the table returned from UpdateDataToUpperCase,
                // called for "Addresses" and "CP22".
                dtAddress = UpdateDataToUpperCase(dtAddress, "Addresses", "CP22");

                LhdnDAL lhdnDAL = new LhdnDAL();
                DataTable dt = lhdnDAL.GetCP22(zo, param);

                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                StatutoryDAL statutoryDAL = new StatutoryDAL();
                DataTable dtStatutory = statutoryDAL.GetByTransType(zo, param);
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }
                // Remove punctuation
                if (dtStatutory.Rows.Count > 0)
                {
                    // Normalises each non-empty TRANSVALUE in place. Punctuation is removed, then
                    // one leading letter is stripped, then the result is left-padded with zeros to
                    // 10 characters. For example, "E12345678" becomes "12345678" and then
                    // "0012345678". Values already 10 or more characters long are not padded or
                    // truncated.
                    foreach (DataRow dr in dtStatutory.Rows)
                    {
                        string transValue = dr["TRANSVALUE"].ToString();
                        if ((transValue != string.Empty) && (transValue != DBNull.Value.ToString()))
                        {
                            // Only the first character is tested for a letter. A value such as
                            // "SG1234" loses the "S" but keeps the "G".
                            transValue = Removepunctuation(transValue,false);
                            // Remove leading letter
                            bool isAlphabet = !string.IsNullOrEmpty(transValue) && Char.IsLetter(transValue[0]);
                            if (isAlphabet)
                            {
                                transValue = transValue.Substring(1);
                            }
                            if (transValue.Length < 10)
                            {
                                transValue = transValue.PadLeft(10, '0');
                            }
                            dr["TRANSVALUE"] = transValue;
                        }
                    }
                }
                DataTable dtEmpCP22 = lhdnDAL.Get_EMPCP22_Report(zo, param);
                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                // Table names must be set before the tables are added. A DataSet rejects two
                // tables with the same name, and the consumer of the DataSet finds the tables by
                // these names.
                dtEmpCP22.TableName = "REPORT_EMP_CP22";
                dt.TableName = "Report";
                dtStatutory.TableName = "Statutory";

                ds.Tables.Add(dtAddress);
                ds.Tables.Add(dtStatutory);
                ds.Tables.Add(dt);
                ds.Tables.Add(dtEmpCP22);

                // Disposing a DataTable does not remove it from the DataSet or clear its rows. The
                // returned ds still holds all four tables.
                dt.Dispose();
                dtStatutory.Dispose();
                dtAddress.Dispose();
                dtEmpCP22.Dispose();

                zo.CloseConnection();

                return ds;
            }
            catch
            {
                // The connection is closed before `throw;` rethrows the original exception with
                // its stack trace.
                zo.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Builds one line per row from GetCP22_TextFile. Every field is followed by '|', and the
        /// final '|' on each line is removed before the newline. No rows gives an empty
        /// StringBuilder. As in GetCP22, param must not already contain "CompanyIn".
        /// </summary>
        public StringBuilder GetCP22_TextFile(Dictionary<string, Object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                var report = new StringBuilder();

                DbToken token = MiscBAL.initsqlserverDbToken(accessTokenDB);

                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(token);
                DataSet ds = new DataSet();

                StatutoryBAL statutoryBAL = new StatutoryBAL();

                string val_CompanyIn = statutoryBAL.GetCompanyIn(accessTokenDB, param["ER_INCO_NO"].ToString(), "FORM_E");

                param.Add("CompanyIn", val_CompanyIn);

                LhdnDAL lhdnDAL = new LhdnDAL();

                DataTable dt = lhdnDAL.GetCP22_TextFile(zo, param);

                if (!string.IsNullOrEmpty(zo.ErrMsg))
                {
                    throw new Exception(zo.ErrMsg);
                }

                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        report.Append(IsExistsMaxLength(dr["EMP_NAME"].ToString().Trim(), 300) + "|");
                        // RemoveNonDigit is applied to the income tax number before truncating it
                        // to 12 characters.
                        report.Append(IsExistsMaxLength(RemoveNonDigit(dr["INCOME_TAX_AC_NO"].ToString().ToUpper().Trim()), 12) + "|");
                        report.Append(dr["INCOME_TAX_TYPE"].ToString().ToUpper().Trim() + "|");
                        report.Append(IsExistsMaxLength(Removepunctuation(dr["NEW_IC"].ToString().ToUpper().Trim(),false), 12) + "|");
                        report.Append(IsExistsMaxLength(Removepunctuation(dr["PASSPORT_NO"].ToString().ToUpper().Trim(),false), 15) + "|");
                        report.Append(dr["PASSPORT_EXPIRE_DATE"].ToString().Trim() + "|");
                        report.Append(IsExistsMaxLength(Removepunctuation(dr["B5_PASSPORT_NO"].ToString().ToUpper().Trim(),false), 15) + "|");
                        report.Append(IsExistsMaxLength(dr["PASSPORT_COUNTRY_ISSUE"].ToString().Trim(), 3) + "|");
                        report.Append(IsExistsMaxLength(dr["NATIONAL_CODE"].ToString().Trim(), 3) + "|");
                        report.Append(IsExistsMaxLength(dr["GENDER"].ToString().Trim(), 1) + "|");
                        report.Append(dr["DOB"].ToString().Trim() + "|");
                        report.Append(dr["MARITAL_STATUS"].ToString().Trim() + "|");
                        // The null-or-empty test uses the untrimmed value. A PHONE_CODE made only
                        // of spaces is not empty, so it is written as an empty field rather than
                        // "MY".
                        report.Append((string.IsNullOrEmpty(dr["PHONE_CODE"].ToString()) ? "MY|" : dr["PHONE_CODE"].ToString().ToUpper().Trim() + "|"));
                        report.Append(IsExistsMaxLength(RemoveNonDigit(dr["MOBILE_PHONE"].ToString().ToUpper().Trim()), 14) + "|");
                        report.Append(IsExistsMaxLength(dr["EMAIL"].ToString().ToUpper().Trim(), 100) + "|");
                        // The literal "CRA" appears to open the address block; "AD" and "EMP" are
                        // used the same way before the next two address blocks.
                        report.Append("CRA|");
                        report.Append(IsExistsMaxLength(dr["Address1"].ToString().ToUpper().Trim(), 40) + "|");
                        report.Append(IsExistsMaxLength(dr["Address2"].ToString().ToUpper().Trim(), 40) + "|");
                        report.Append(IsExistsMaxLength(dr["Address3"].ToString().ToUpper().Trim(), 40) + "|");

                        // An empty Country defaults to "MYS". "MYS", "MAL" and "MY" are all
                        // treated as the Malaysian case: a 5-character postal code followed by the
                        // state. Any other country allows a 10-character postal code and writes an
                        // empty state field. The column count stays the same either way.
                        string CRACountry = string.IsNullOrEmpty(dr["Country"].ToString()) ? "MYS" : dr["Country"].ToString().ToUpper().Trim();
                        int CRAPostalLength = 0;
                        // CRAPostalLength is reused by all three address blocks and is set inside
                        // each branch before use, so no earlier value carries over.
                        if (CRACountry == "MYS" || CRACountry == "MAL" || CRACountry == "MY")
                        {
                            CRAPostalLength = 5;

                            report.Append(IsExistsMaxLength(dr["Postal"].ToString().ToUpper().Trim(), CRAPostalLength) + "|");
                            report.Append(IsExistsMaxLength(dr["City"].ToString().ToUpper().Trim(), 50) + "|");
                            report.Append(IsExistsMaxLength(dr["State"].ToString().ToUpper().Trim(), 50) + "|");
                        }
                        else
                        {
                            CRAPostalLength = 10;

                            report.Append(IsExistsMaxLength(dr["Postal"].ToString().ToUpper().Trim(), CRAPostalLength) + "|");
                            report.Append(IsExistsMaxLength(dr["City"].ToString().ToUpper().Trim(), 50) + "|");
                            report.Append(string.Empty + "|");
                        }

                        report.Append(CRACountry + "|");

                        report.Append(dr["ISCORRESSADDR"].ToString() + "|");
                        report.Append("AD|");
                        report.Append(IsExistsMaxLength(dr["CADDR1"].ToString().ToUpper().Trim(), 40) + "|");
                        report.Append(IsExistsMaxLength(dr["CADDR2"].ToString().ToUpper().Trim(), 40) + "|");
                        report.Append(IsExistsMaxLength(dr["CADDR3"].ToString().ToUpper().Trim(), 40) + "|");

                        // If CCOUNTRY is empty, the country is "" when ISCORRESSADDR is "1" and
                        // "MYS" otherwise. An empty country then falls into the non-Malaysian
                        // branch, with a 10-character postal code and an empty state.
                        string CRESCountry = string.IsNullOrEmpty(dr["CCOUNTRY"].ToString()) ? dr["ISCORRESSADDR"].ToString() == "1" ? "" : "MYS" : dr["CCOUNTRY"].ToString().ToUpper().Trim();
                       
                        if (CRESCountry == "MYS" || CRESCountry == "MAL" || CRESCountry == "MY")
                        {
                            CRAPostalLength = 5;

                            report.Append(IsExistsMaxLength(dr["CPOSTAL"].ToString().ToUpper().Trim(), CRAPostalLength) + "|");
                            report.Append(IsExistsMaxLength(dr["CCITY"].ToString().ToUpper().Trim(), 50) + "|");
                            report.Append(IsExistsMaxLength(dr["CSTATE"].ToString().ToUpper().Trim(), 50) + "|");
                        }
                        else
                        {
                            CRAPostalLength = 10;

                            report.Append(IsExistsMaxLength(dr["CPOSTAL"].ToString().ToUpper().Trim(), CRAPostalLength) + "|");
                            report.Append(IsExistsMaxLength(dr["CCITY"].ToString().ToUpper().Trim(), 50) + "|");
                            report.Append(string.Empty + "|");
                        }

                        report.Append(CRESCountry + "|");
                        report.Append(dr["HIRED_DATE"].ToString().Trim() + "|");
                        // These four fields are always written empty.
                        report.Append(string.Empty + "|");      //Stop_Work_REASON
                        report.Append(string.Empty + "|");      //Network_Person
                        report.Append(string.Empty + "|");      //Stop_Work_DATE
                        report.Append(string.Empty + "|");      //C_MARITAL_STATUS
                        report.Append(dr["CEMP_STATUS"].ToString().ToUpper().Trim() + "|");

                        // The OTHR_OCC text is written only when CEMP_STATUS is "5". Otherwise an
                        // empty placeholder keeps the column count fixed.
                        if (dr["CEMP_STATUS"].ToString().ToUpper().Trim() == "5")
                        {
                            report.Append(dr["OTHR_OCC"].ToString().ToUpper().Trim() + "|");
                        }
                        else
                        {
                            report.Append(string.Empty + "|");
                        }

                        report.Append(dr["SPOUSE_NAME"].ToString().ToUpper().Trim() + "|");

                        string IdentificationType = string.Empty;

                        // Three columns are always written here: identification type, 12-digit
                        // number and other number. When SPOUSE_NRIC has exactly 12 digits after
                        // RemoveNonDigit, the type is "C" and the digits go in the second column.
                        // For example, "850101-14-5678" becomes "850101145678". Any other
                        // non-empty value is written as type "S", with its digits, truncated to
                        // 15, in the third column. An empty SPOUSE_NRIC gives three empty columns.
                        if (!string.IsNullOrEmpty(dr["SPOUSE_NRIC"].ToString()))
                        {
                            // The length test counts digits only. A value such as "A1234567"
                            // reduces to 7 digits and takes the "S" path as "1234567".
                            if (RemoveNonDigit(dr["SPOUSE_NRIC"].ToString()).Length == 12)
                            {
                                IdentificationType = "C";
                                report.Append(IdentificationType + "|");
                                report.Append(RemoveNonDigit(dr["SPOUSE_NRIC"].ToString()) + "|");
                                report.Append(string.Empty + "|");
                            }
                            else
                            {
                                IdentificationType = "S";
                                report.Append(IdentificationType + "|");
                                report.Append(string.Empty + "|");
                                report.Append(IsExistsMaxLength(RemoveNonDigit(dr["SPOUSE_NRIC"].ToString()), 15) + "|");
                            }

                        }
                        else
                        {
                            report.Append(string.Empty + "|");      //IdentificationType
                            report.Append(string.Empty + "|");      //New_Ic
                            report.Append(string.Empty + "|");      //OLD_IC
                        }

                        report.Append(IsExistsMaxLength(RemoveNonDigit(dr["SPOUSE_INCOME_TAX_AC_NO"].ToString().ToUpper().Trim()), 20) + "|");

                        report.Append(IsExistsMaxLength(RemoveNonDigit(dr["SPOUSE_MOBILE_NO"].ToString().ToUpper().Trim()), 12) + "|");

                        // Amount columns go through RemoveDecimalFromString, while the D4 type and
                        // description are written as uppercased text.
                        report.Append(RemoveDecimalFromString(dr["D1_SALARY"].ToString()) + "|");
                        report.Append(RemoveDecimalFromString(dr["D2_LEAVEPAY"].ToString()) + "|");
                        report.Append(RemoveDecimalFromString(dr["D3_COMMISSION"].ToString()) + "|");
                        report.Append(dr["D4_ALLOWANCE_TYPE_ID"].ToString().ToUpper().Trim() + "|");
                        report.Append(dr["D4_ALLOWANCE_DESC"].ToString().ToUpper().Trim() + "|");
                        report.Append(RemoveDecimalFromString(dr["D4_ALLOWANCE"].ToString()) + "|");
                        // Twelve empty columns sit between the D4 allowance and the D5
                        // benefit-in-kind amount.
                        report.Append(string.Empty + "|");
                        report.Append(string.Empty + "|");
                        report.Append(string.Empty + "|");
                        report.Append(string.Empty + "|");
                        report.Append(string.Empty + "|");
                        report.Append(string.Empty + "|");
                        report.Append(string.Empty + "|");
                        report.Append(string.Empty + "|");
                        report.Append(string.Empty + "|");
                        report.Append(string.Empty + "|");
                        report.Append(string.Empty + "|");
                        report.Append(string.Empty + "|");

                        report.Append(RemoveDecimalFromString(dr["D5_BENEFIT_IN_KIND"].ToString()) + "|");
                        report.Append(RemoveDecimalFromString(dr["D6_ACCOMMODATION"].ToString()) + "|");
                        report.Append(RemoveDecimalFromString(dr["D7_ALLOWANCE_IN_KIND"].ToString()) + "|");

                        report.Append(IsExistsMaxLength(dr["D8_OTHER_PAYMENTS_DESC"].ToString().ToUpper().Trim(), 100) + "|");
                        report.Append(RemoveDecimalFromString(dr["D8_OTHER_PAYMENTS"].ToString()) + "|");
                        report.Append(RemoveDecimalFromString(dr["TOTAL_ALLOWANCE"].ToString()) + "|");

                        // This block, which begins with the literal "EMP", takes the previous
                        // employer's name and address from the E2_EMPLOYER_ADDR* and A* columns.
                        report.Append(IsExistsMaxLength(dr["Prev_EMP_COMP"].ToString().ToUpper().Trim(), 100) + "|");
                        report.Append("EMP|");
                        report.Append(IsExistsMaxLength(dr["E2_EMPLOYER_ADDR1"].ToString().ToUpper().Trim(), 40) + "|");
                        report.Append(IsExistsMaxLength(dr["E2_EMPLOYER_ADDR2"].ToString().ToUpper().Trim(), 40) + "|");
                        report.Append(IsExistsMaxLength(dr["E2_EMPLOYER_ADDR3"].ToString().ToUpper().Trim(), 40) + "|");

                        // Unlike the two earlier blocks, an empty ACOUNTRY gets no default. It
                        // goes to the 10-character postal branch and is written as an empty
                        // country field. Both branches here write the state, so only the postal
                        // width differs.
                        string PrevCountry = dr["ACOUNTRY"].ToString().ToUpper().Trim();
                        if (PrevCountry == "MYS" || PrevCountry == "MAL" || PrevCountry == "MY")
                        {
                            CRAPostalLength = 5;

                            report.Append(IsExistsMaxLength(dr["APOSTAL"].ToString().ToUpper().Trim(), CRAPostalLength) + "|");
                            report.Append(IsExistsMaxLength(dr["ACITY"].ToString().ToUpper().Trim(), 50) + "|");
                            report.Append(IsExistsMaxLength(dr["ASTATE"].ToString().ToUpper().Trim(), 50) + "|");
                        }
                        else
                        {
                            CRAPostalLength = 10;

                            report.Append(IsExistsMaxLength(dr["APOSTAL"].ToString().ToUpper().Trim(), CRAPostalLength) + "|");
                            report.Append(IsExistsMaxLength(dr["ACITY"].ToString().ToUpper().Trim(), 50) + "|");
                            report.Append(IsExistsMaxLength(dr["ASTATE"].ToString().ToUpper().Trim(), 50) + "|");
                        }
                        report.Append(PrevCountry + "|");

                        // Removes the '|' that follows the last field, PrevCountry, so each line
                        // ends with that field's value and then Environment.NewLine.
                        report = report.Remove(report.Length - 1, 1);

                        report.Append(Environment.NewLine);
                    }

                }

                zo.CloseConnection();

                return report;
            }
            catch (Exception e)
            {
                // The connection is closed before the caught exception is rethrown to the caller.
                zo.CloseConnection();
                throw e;

            }
        }
    }
}
