/*
 * Builds a fixed-width text file of monthly tax deductions in a bank's layout, driven by template
 * rows that each give a formula code and a column width. Generate opens a database connection and
 * loads the template for param["CODE"]. It writes an optional header, one detail line per employee
 * returned by LHDNQuery, and a footer, passing the matching template rows to GetFormulaCode for
 * each. Per-employee values reach GetFormulaCode by being added to the shared param dictionary and
 * removed after each line, while HashTotal sums a checksum over the detail lines that the footer's
 * HASH field writes out. Step failures come back as a builder starting with "error"; database
 * failures are thrown. Two lookups open their own connection and return tables named
 * Companies_Banks and OUT_D_H.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lorrerex.DbUtil;
using DataAccess;
using System.Data;
using Lorrerex.eSolution.ePayroll.BO;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.ePayroll.BAL
{
    public class LHDNBankSubmissionBAL : BaseBAL,EpayrollServiceLibrary.ILHDNBankSubmissionBAL
    {
        #region Variable

        /// <summary>
        /// Markers written into the builder in place of file content; callers test its first five
        /// characters against error, which also matches error1.
        /// </summary>
        private const string error = "error";
        private const string error1 = "error1";
        private const string IncomeTaxReferenceNumber = "IncomeTaxReferenceNumber";
        private const string FORM_E = "FORM_E";
        private const string OldIC = "OldIC";
        /// <summary>
        /// Running checksum added to by ProcessDetail for each employee and read by the HASH
        /// formula code; since Generate writes the footer after every detail line, HASH sees the
        /// sum over all of them.
        /// </summary>
        private Decimal HashTotal = 0;

        #endregion


        public LHDNBankSubmissionBAL() { }
        public LHDNBankSubmissionBAL(DbConnect dbconnect) : base(dbconnect) { }

        /// <summary>
        /// Generate Bank Transfer Text File
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public StringBuilder Generate(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                // Each call builds its own connection from the access token and keeps it in the
                // inherited zo, which the private query helpers use; every exit path closes it.
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dbtoken);

                StringBuilder sb = new StringBuilder();
                LHDNBankSubmissionDAL dal = new LHDNBankSubmissionDAL();
                // Template rows for the bank format named by param["CODE"]; the header, detail and
                // footer steps each pick their rows by the first letter of RECORDTYPE.
                DataTable dtOutDD = dal.OUT_D_D_Get_By_CODE(zo, param);

                // The EONL and HLBBL formats get no header line, so their file starts with the
                // detail lines.
                if (param["CODE"].ToString() != "EONL" && param["CODE"].ToString() != "HLBBL")
                {
                    sb = ProcessHeader(param, dtOutDD, sb);
                    // A failed step replaces the builder's whole content with an error marker, so
                    // this check stops the file and returns the marker to the caller instead of
                    // text.
                    if (sb.ToString().Substring(0, 5) == error) { zo.CloseConnection(); return sb; }
                    sb.Append(Environment.NewLine);
                }

                sb = ProcessDetail(param, dtOutDD, sb);
                if (sb.ToString().Substring(0, 5) == error) { zo.CloseConnection(); return sb; }

                sb = ProcessFooter(param, dtOutDD, sb);
                if (sb.ToString().Substring(0, 5) == error) { zo.CloseConnection(); return sb; }

                zo.CloseConnection();
                return sb;
            }
            catch
            {
                // Exceptions from the query helpers, which turn zo.ErrMsg into an exception, land
                // here; the connection is closed and the exception rethrown unchanged.
                zo.CloseConnection();
                throw;
            }
        }

        /// <summary>
        /// Get Header
        /// </summary>
        /// <param name="param"></param>
        /// <param name="dtOutDD"></param>
        /// <param name="sb"></param>
        /// <returns></returns>
        private StringBuilder ProcessHeader(Dictionary<string, object> param, DataTable dtOutDD, StringBuilder sb)
        {
            // CopyToDataTable throws when no row matches, so a template that reaches this step
            // needs at least one row whose RECORDTYPE starts with H; the detail and footer steps
            // need D and F rows in the same way.
            DataTable dtHeader = dtOutDD.AsEnumerable().Where(x => x["RECORDTYPE"].ToString().Substring(0, 1) == "H").CopyToDataTable();
            sb = GetFormulaCode(param, dtHeader, sb);
            return sb;
        }

        /// <summary>
        /// Get Detail
        /// </summary>
        /// <param name="param"></param>
        /// <param name="dtOutDD"></param>
        /// <param name="sb"></param>
        /// <returns></returns>
        private StringBuilder ProcessDetail(Dictionary<string, object> param, DataTable dtOutDD, StringBuilder sb)
        {
            DataTable dtDetail = dtOutDD.AsEnumerable().Where(x => x["RECORDTYPE"].ToString().Substring(0, 1) == "D").CopyToDataTable();
            // One row per employee with the tax account number, identity fields and summed PCB and
            // CP38 amounts; the NRN field runs the same query to count them.
            DataTable dtLhdn = LHDNQuery(param);

            for (int i = 0; i < dtLhdn.Rows.Count; i++)
            {
                DataRow dr = dtLhdn.Rows[i];

                // Dictionary.Add throws on a duplicate key, so these per-employee keys must be
                // removed at the end of each pass before the next employee's are added;
                // GetFormulaCode reads them for RUJ, KOD, NAM, OICNO, NICNO, PAN, PCB, CP38 and
                // EMPNO.
                param.Add("INCOME_TAX_AC_NO", dr["INCOME_TAX_AC_NO"].ToString().Trim());
                param.Add("EMP_NO", dr["EMP_NO"].ToString().Trim());
                param.Add("EMP_NAME", dr["EMP_NAME"].ToString().Trim());
                param.Add("OLD_IC", dr["OLD_IC"].ToString().Trim());
                param.Add("NEW_IC", dr["NEW_IC"].ToString().Trim());
                param.Add("PASSPORT_NO", dr["PASSPORT_NO"].ToString().Trim());
                param.Add("SumPCB", decimal.Parse(dr["SumPCB"].ToString()));
                param.Add("SumCP38", decimal.Parse(dr["SumCP38"].ToString()));

                sb = GetFormulaCode(param, dtDetail, sb);
                // On an error marker the method returns at once, leaving this employee's keys in
                // param.
                if (sb.ToString().Substring(0, 5) == error) { return sb; }

                sb.Append(Environment.NewLine);

                param.Remove("INCOME_TAX_AC_NO");
                param.Remove("EMP_NO");
                param.Remove("EMP_NAME");
                param.Remove("OLD_IC");
                param.Remove("NEW_IC");
                param.Remove("PASSPORT_NO");
                param.Remove("SumPCB");
                param.Remove("SumCP38");

                // WifeCode and IncomeTaxAcNo both get the digits-only tax number; width 1 only
                // turns an empty result into "0".
                Dictionary<string, object> paramHashRow = new Dictionary<string, object>();
                paramHashRow.Add("PCB", decimal.Parse(dr["SumPCB"].ToString()));
                paramHashRow.Add("CP38", decimal.Parse(dr["SumCP38"].ToString()));
                paramHashRow.Add("WifeCode", ChangeFormat(dr["INCOME_TAX_AC_NO"].ToString().Trim(), IncomeTaxReferenceNumber, 1));
                paramHashRow.Add("IncomeTaxAcNo", ChangeFormat(dr["INCOME_TAX_AC_NO"].ToString().Trim(), IncomeTaxReferenceNumber, 1));
                HashTotal += HashRow(paramHashRow);
            }

            return sb;
        }

        /// <summary>
        /// Get Footer
        /// </summary>
        /// <param name="param"></param>
        /// <param name="dtOutDD"></param>
        /// <param name="sb"></param>
        /// <returns></returns>
        private StringBuilder ProcessFooter(Dictionary<string, object> param, DataTable dtOutDD, StringBuilder sb)
        {
            DataTable dtFooter = dtOutDD.AsEnumerable().Where(x => x["RECORDTYPE"].ToString().Substring(0, 1) == "F").CopyToDataTable();
            sb = GetFormulaCode(param, dtFooter, sb);
            return sb;
        }

        /// <summary>
        /// Get Formula Code
        /// </summary>
        /// <param name="param"></param>
        /// <param name="dt"></param>
        /// <param name="sb"></param>
        /// <returns></returns>
        private StringBuilder GetFormulaCode(Dictionary<string, object> param, DataTable dt, StringBuilder sb)
        {
            // Fields are appended in template row order with no separator, so the row order of dt
            // fixes each field's position on the line.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                // COL_TO serves as the field width; PadLeft and PadRight never truncate, so a
                // longer value widens the line.
                int totalWidth = int.Parse(dr["COL_TO"].ToString());

                // A formula code not listed below appends nothing.
                switch (dr["FORMULA_CODE"].ToString())
                {
                    #region Static Value

                    // Literal from the template, unpadded.
                    case "FIX":
                        sb.Append(dr["VALUE"].ToString());
                        break;
                    case "ED1":
                        sb.Append(param["ddlBankProduct"].ToString());
                        break;
                    // Text fields are left aligned and padded with spaces to the width.
                    case "ED2":
                        sb.Append(param["txtClientCode"].ToString().PadRight(totalWidth, ' '));
                        break;
                    case "ED3":
                        sb.Append(param["txtReferenceNo"].ToString().PadRight(totalWidth, ' '));
                        break;
                    case "ED4":
                        sb.Append(param["txtCustomerProduct"].ToString().PadRight(totalWidth, ' '));
                        break;
                    case "PROD":
                        sb.Append(param["ddlBankProduct"].ToString());
                        break;
                    case "SPC":
                        sb.Append(string.Empty.PadRight(totalWidth, ' '));
                        break;
                    // GetIndicator uses bool.Parse, so chkSendForTesting must hold True or False;
                    // it writes T when set and a space otherwise.
                    case "TEST":
                        sb.Append(GetIndicator(param["chkSendForTesting"].ToString(), "T", " "));
                        break;
                    case "CONFI":
                        // Only the MBBL format writes a C indicator; every other format gets a
                        // single space here.
                        if (param["CODE"].ToString() == "MBBL")
                        {
                            sb.Append(GetIndicator(param["chkConfidentialIndicator"].ToString(), "C", " "));
                        }
                        else
                        { sb.Append(" "); }
                        break;
                    case "DMY":
                        sb.Append(param["txtPaymentDate"].ToString());
                        break;
                    // Writes the employer's FORM_E number; with no PayPara1 row the builder is
                    // cleared and error1 written, which Generate catches by its "error" prefix.
                    case "MCRG":
                    case "CRG":
                        DataTable dtPayPara1 = PayPara1_Get_By_ProfileCode(param);
                        if (dtPayPara1.Rows.Count == 0)
                        {
                            sb.Clear();
                            sb.Append(error1);
                            return sb;
                        }
                        sb.Append(ChangeFormat(dtPayPara1.Rows[0][FORM_E].ToString(), FORM_E, totalWidth));
                        break;
                    case "CAC#":
                        sb.Append(param["txtCompanyAccountNumber"].ToString().PadRight(totalWidth, ' '));
                        break;
                    case "CMON":
                        sb.Append(param["LoginMonth"].ToString());
                        break;
                    case "CYEAR":
                        sb.Append(param["LoginYear"].ToString());
                        break;

                    case "TPCB":
                        // Type and FormulaCode exist only for this query and are removed straight
                        // after, since Add would throw the next time a field uses them.
                        param.Add("Type", "PCB");
                        param.Add("FormulaCode", dr["FORMULA_CODE"].ToString());
                        DataTable dt1 = GetTaxTotalAmount(param);
                        param.Remove("Type");
                        param.Remove("FormulaCode");

                        if (dt1.Rows.Count == 0)
                        {
                            sb.Append("0".PadLeft(totalWidth, '0'));
                        }
                        else
                        {
                            // The decimal point is dropped and the digits zero-padded: a SumAmount
                            // of 1234.50 at width 12 gives 000000123450.
                            sb.Append(dt1.Rows[0]["SumAmount"].ToString().Replace(".", "").PadLeft(totalWidth, '0'));
                        }

                        break;
                    case "NPCB":
                        param.Add("Type", "PCB");
                        param.Add("FormulaCode", dr["FORMULA_CODE"].ToString());
                        DataTable dt2 = GetTaxTotalAmount(param);
                        param.Remove("Type");
                        param.Remove("FormulaCode");

                        if (dt2.Rows.Count == 0)
                        {
                            sb.Append("0".PadLeft(totalWidth, '0'));
                        }
                        else
                        {
                            // NPCB writes how many rows the query returned, not an amount.
                            sb.Append(dt2.Rows.Count.ToString().PadLeft(totalWidth, '0'));
                        }

                        break;
                    // Same as TPCB but for CP38 amounts.
                    case "TCP38":
                        param.Add("Type", "CP38");
                        param.Add("FormulaCode", dr["FORMULA_CODE"].ToString());
                        DataTable dt3 = GetTaxTotalAmount(param);
                        param.Remove("Type");
                        param.Remove("FormulaCode");

                        if (dt3.Rows.Count == 0)
                        {
                            sb.Append("0".PadLeft(totalWidth, '0'));
                        }
                        else
                        {
                            sb.Append(dt3.Rows[0]["SumAmount"].ToString().Replace(".", "").PadLeft(totalWidth, '0'));
                        }

                        break;
                    // Count of CP38 rows, as NPCB does for PCB.
                    case "NCP38":
                        param.Add("Type", "CP38");
                        param.Add("FormulaCode", dr["FORMULA_CODE"].ToString());
                        DataTable dt4 = GetTaxTotalAmount(param);
                        param.Remove("Type");
                        param.Remove("FormulaCode");

                        if (dt4.Rows.Count == 0)
                        {
                            sb.Append("0".PadLeft(totalWidth, '0'));
                        }
                        else
                        {
                            sb.Append(dt4.Rows.Count.ToString().PadLeft(totalWidth, '0'));
                        }

                        break;
                    case "NRN":
                        // Runs the employee query again and writes how many employees it returns.
                        DataTable dtLhdn = LHDNQuery(param);
                        sb.Append(dtLhdn.Rows.Count.ToString().PadLeft(totalWidth, '0'));
                        break;
                    // Sums the CP38 and PCB totals, a missing total counting as zero.
                    case "TOTPC":
                        param.Add("Type", "CP38");
                        param.Add("FormulaCode", dr["FORMULA_CODE"].ToString());
                        DataTable dtCp38 = GetTaxTotalAmount(param);
                        param.Remove("Type");
                        param.Remove("FormulaCode");

                        param.Add("Type", "PCB");
                        param.Add("FormulaCode", dr["FORMULA_CODE"].ToString());
                        DataTable dtPcb = GetTaxTotalAmount(param);
                        param.Remove("Type");
                        param.Remove("FormulaCode");

                        decimal decCp38 = new decimal();
                        decimal decPcb = new decimal();
                        decimal decSumOfPcbCp38 = new decimal();

                        if (dtCp38.Rows.Count == 0)
                        { decCp38 = 0; }
                        else
                        { decCp38 = decimal.Parse(dtCp38.Rows[0]["SumAmount"].ToString()); }

                        if (dtPcb.Rows.Count == 0)
                        { decPcb = 0; }
                        else
                        { decPcb = decimal.Parse(dtPcb.Rows[0]["SumAmount"].ToString()); }

                        decSumOfPcbCp38 = decCp38+decPcb;

                        // A zero sum writes only width zeros.
                        if (decSumOfPcbCp38 == 0)
                        {
                            sb.Append("0".PadLeft(totalWidth, '0'));
                        }
                        else
                        {
                            // The integer part is padded to the width and the fraction follows as
                            // two digits, so 1500.5 at width 10 gives 000000150050, and a whole
                            // 1500 gets 00 appended.
                            string[] arrSumStr = decSumOfPcbCp38.ToString().Split('.');
                            if (arrSumStr.Length == 1)
                            {
                                sb.Append(decSumOfPcbCp38.ToString().PadLeft(totalWidth, '0'));
                                sb.Append("00");
                            }
                            else
                            {
                                sb.Append(arrSumStr[0].PadLeft(totalWidth, '0'));
                                sb.Append(arrSumStr[1].PadRight(2, '0'));
                            }
                        }
                        break;
                    case "HASH":
                        // The minus sign and fraction are removed: a HashTotal of 1246928546.00 at
                        // width 15 gives 000001246928546.
                        sb.Append(HashTotal.ToString().Replace("-", "").Split('.')[0].PadLeft(totalWidth, '0'));
                        break;
                    case "RUJ":
                        // Digits of the tax reference only, zero-padded on the left.
                        sb.Append(ChangeFormat(param["INCOME_TAX_AC_NO"].ToString(), IncomeTaxReferenceNumber, totalWidth));
                        break;
                    case "KOD":
                        string strKod = ChangeFormat(param["INCOME_TAX_AC_NO"].ToString(), IncomeTaxReferenceNumber, totalWidth);
                        // With a reference of 1234567809 this writes 9.
                        sb.Append(strKod.Substring(strKod.Length - 1, 1));//Last Character
                        break;
                    case "NAM":
                        sb.Append(param["EMP_NAME"].ToString().PadRight(totalWidth, ' '));
                        break;
                    case "OICNO":
                        // ChangeFormat strips spaces, which removes this padding again; the result
                        // is the old IC without spaces, dashes or parentheses, padded right to the
                        // width.
                        string strOicno = ChangeFormat(param["OLD_IC"].ToString().PadRight(totalWidth, ' '), OldIC, totalWidth);
                        sb.Append(strOicno);
                        break;
                    case "NICNO":
                        sb.Append(param["NEW_IC"].ToString());
                        break;
                    case "PAN":
                        sb.Append(param["PASSPORT_NO"].ToString().PadRight(totalWidth, ' '));
                        break;
                    #endregion

                    #region Dynamic Value
                    // A zero amount writes width zeros; otherwise the point and minus sign are
                    // stripped, so 150.50 at width 10 gives 0000015050.
                    case "PCB":
                        if (decimal.Parse(param["SumPCB"].ToString()) == 0.00M)
                        { sb.Append("0".PadLeft(totalWidth, '0')); }
                        else
                        { sb.Append(param["SumPCB"].ToString().Replace(".", "").Replace("-", "").PadLeft(totalWidth, '0')); }
                        
                        break;
                    // Same rule as PCB for the employee's CP38 amount.
                    case "CP38":
                        if (decimal.Parse(param["SumCP38"].ToString()) == 0.00M)
                        { sb.Append("0".PadLeft(totalWidth, '0')); }
                        else
                        { sb.Append(param["SumCP38"].ToString().Replace(".", "").Replace("-", "").PadLeft(totalWidth, '0')); }
                        
                        break;
                    case "EMPNO":
                        sb.Append(param["EMP_NO"].ToString().PadRight(totalWidth, ' '));
                        break;
                        #endregion

                }
            }
            return sb;
        }

        /// <summary>
        /// Get total amount by allowance code
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private DataTable GetTaxTotalAmount(Dictionary<string, object> param)
        {
            // Runs on the zo opened by Generate; a data-layer error is reported through zo.ErrMsg
            // and raised here, and Generate's catch then closes the connection.
            LHDNBankSubmissionDAL dal = new LHDNBankSubmissionDAL();
            DataTable dt = dal.GetAmountByAllowanceCode(zo, param);
            if (!string.IsNullOrEmpty(zo.ErrMsg)) { throw new Exception(zo.ErrMsg); }
            return dt;
        }

        /// <summary>
        /// Get form E by profile code
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private DataTable PayPara1_Get_By_ProfileCode(Dictionary<string, object> param)
        {
            LHDNBankSubmissionDAL dal = new LHDNBankSubmissionDAL();
            // Same error rule as the amount query; an empty result is handled by the CRG case, not
            // here.
            DataTable dt = dal.PayPara1_Get_By_ProfileCode(zo, param);
            if (!string.IsNullOrEmpty(zo.ErrMsg)) { throw new Exception(zo.ErrMsg); }
            return dt;
        }

        /// <summary>
        /// Get lhdn data
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private DataTable LHDNQuery(Dictionary<string, object> param)
        {
            LHDNBankSubmissionDAL dal = new LHDNBankSubmissionDAL();
            // Same error rule; both ProcessDetail and the NRN field call this.
            DataTable dt = dal.LHDNQuery(zo, param);
            if (!string.IsNullOrEmpty(zo.ErrMsg)) { throw new Exception(zo.ErrMsg); }
            return dt;
        }

        public DataTable Get_CompaniesBanks_By_CompanyCode(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                // Opens and closes its own connection in the same way as Generate, independent of
                // any other call.
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dbtoken);

                LHDNBankSubmissionDAL dal = new LHDNBankSubmissionDAL();
                DataTable dtCompaniesBanks = dal.Get_CompaniesBanks_By_CompanyCode(zo, param);
                // The connection is closed before the table is returned, as Generate also does.
                zo.CloseConnection();
                dtCompaniesBanks.TableName = "Companies_Banks";
                return dtCompaniesBanks;
            }
            catch
            {
                zo.CloseConnection();
                throw;
            }
        }

        public DataTable Get_OUT_D_H(Dictionary<string, object> param, AccessTokenDB accessTokenDB)
        {
            try
            {
                // Same connection pattern; the table is named OUT_D_H before return.
                DbToken dbtoken = MiscBAL.initsqlserverDbToken(accessTokenDB);
                zo = new DbConnect();
                zo.IsEncrypt = accessTokenDB.IsEncrypt;
                zo.OpenConnection(dbtoken);

                LHDNBankSubmissionDAL dal = new LHDNBankSubmissionDAL();
                DataTable dtTemplates = dal.Get_OUT_D_H(zo, param);
                zo.CloseConnection();
                dtTemplates.TableName = "OUT_D_H";
                return dtTemplates;
            }
            catch
            {
                zo.CloseConnection();
                throw;
            }
        }

        #region Custom Functions

        private string GetIndicator(string value, string trueValue, string falseValue)
        {
            // bool.Parse accepts True or False in any letter case and throws on anything else,
            // including an empty string.
            if (bool.Parse(value))
            {
                return trueValue;
            }
            else
            {
                return falseValue;
            }
        }

        /// <summary>
        /// Cleans a value for one of three options; any other option gives an empty string.
        /// </summary>
        private string ChangeFormat(string value, string option, int totalWidth)
        {
            // The value must not be empty after cleaning, as Substring would throw. "E 1234567-08"
            // becomes E123456708; its first character is not a digit, so it is dropped and
            // 123456708 padded to 0123456708 at width 10.
            if (option == FORM_E)
            {
                value = value.Replace("-", "");
                value = value.Replace(" ", "");
                string str = value.Substring(0, 1);

                // A value starting with a digit is returned cleaned but not padded.
                for (int i = 0; i <= 9; i++)
                {
                    if (str == i.ToString()) { return value; }
                }

                return value.Substring(1, value.Length - 1).PadLeft(totalWidth, '0');
            }

            if (option == IncomeTaxReferenceNumber)
            {
                // Only characters Char.IsNumber accepts are kept, so letters drop out: "SG
                // 12345678-09" gives 1234567809, then zero-padded on the left.
                value = value.Replace(" ", "");
                value = value.Replace("-", "");
                value = value.Replace("(", "");
                value = value.Replace(")", "");
                char[] numArray = value.ToCharArray();
                value = string.Empty;
                for (int i = 0; i < numArray.Length; i++)
                {
                    if (Char.IsNumber(numArray[i]))
                    {
                        value += numArray[i].ToString();
                    }
                }

                return value.PadLeft(totalWidth, '0');
            }

            if (option == OldIC)
            {
                // Letters stay here; only separators are removed before padding right with spaces.
                value = value.Replace(" ", "");
                value = value.Replace("-", "");
                value = value.Replace("(", "");
                value = value.Replace(")", "");
                return value.PadRight(totalWidth, ' ');

            }
            return string.Empty;
        }
        #endregion

        #region HashRow

        /// <summary>
        /// Amounts count as absolute values times 100, and the tax number counts three times: its
        /// first 8 digits, its last 2, and the whole number as WifeCode. For 1234567809 with PCB
        /// 150.50 and CP38 0 the sum is 12345678 + 9 + 1234567809 + 15050.00 = 1246928546.00.
        /// </summary>
        private decimal HashRow(Dictionary<string,object> paramHashRow)
        {
            decimal PCB = Math.Abs(decimal.Parse(paramHashRow["PCB"].ToString())) * 100;
            decimal CP38 = Math.Abs(decimal.Parse(paramHashRow["CP38"].ToString())) * 100;
            long WifeCode = long.Parse(paramHashRow["WifeCode"].ToString());
            string IncomeTaxAcNo = paramHashRow["IncomeTaxAcNo"].ToString();
            // Numbers longer than 10 digits are not shortened; the base still takes the first 8
            // characters and the check digit the last 2.
            IncomeTaxAcNo = IncomeTaxAcNo.PadLeft(10, '0');
            string BaseTaxNo = IncomeTaxAcNo.Substring(0, 8);
            string CheckDigit = IncomeTaxAcNo.Substring(IncomeTaxAcNo.Length - 2, 2);
            decimal DecBaseTaxNo = Decimal.Parse(BaseTaxNo);
            decimal DecCheckDigit = Decimal.Parse(CheckDigit);
            return DecBaseTaxNo + DecCheckDigit + WifeCode + PCB + CP38;
        }
        #endregion
    }
}
